/*
 * Updates an operation's name, times and assigned operators. Unlike creation it has no LocationId,
 * and End is a nullable flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace briberia.Models.Requests.Operations
{
    public class UpdateOperationRequest
    {
        public string Name { get; set; }
        public DateTime StartAt { get; set; }
        public DateTime EndAt { get; set; }
        public bool? End { get; set; }
        public List<AssignedOperatorRequest> Operators { get; set; }
    }

}
