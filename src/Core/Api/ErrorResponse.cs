/*
 * Carries the Message field read from failed API response bodies.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace briberia.Core.Api
{
    public class ErrorResponse
    {
        public string Message { get; set; }
    }
}
