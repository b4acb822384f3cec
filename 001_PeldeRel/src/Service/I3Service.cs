/*
 * Fetches the I3 report by passing the caller's condition to the search helper inherited from
 * ServiceBase.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using NLog.Fluent;

namespace PeldeRel.Service
{
    public class I3Service : ServiceBase
    {
        public Task<SearchApiResponse<I3>> SearchAsync(ConditionBase condition)
        {
            // This changes the caller's own condition object, so its Limit stays 0 after the call
            // returns.
            condition.Limit = 0;
            return SearchRepostsAsync<I3>("/api/v1/reports/I3", condition);
        }
    }
}
