/*
 * Names an operation by id with a start time and an optional end time.
 */
using System;

namespace briberia.Models
{
    public class TransferToOperation
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime StartAt { get; set; }
        public DateTime? EndAt { get; set; }
    }
}
