/*
 * Carries an error code and message; ApiResultModel derives from it.
 */
namespace PeldeRel.Models
{
    public class ErrorResultModel
    {
        public string code
        {
            get;
            set;
        }

        public string message
        {
            get;
            set;
        }
    }
}
