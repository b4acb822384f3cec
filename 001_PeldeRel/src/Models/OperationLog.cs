/*
 * Holds three strings describing one logged operation: the caller, the kind of manipulation, and
 * its detail.
 */
namespace PeldeRel.Models
{
    public class OperationLog
    {
        public string caller_id { get; set; }
        public string manipulation_type { get; set; }
        public string manipulation_detail { get; set; }
    }
}
