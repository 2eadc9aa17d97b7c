/*
 * Checks that every required element equals a whole segment of the request's string form, split on
 * '/' and '?'. A null request gives false; null requirements give true.
 */
using System.Collections.Generic;
using System.Linq;
using MDTWeb.Service.Requests;

namespace EllaRen.Mocking
{
    public static class MDTWebRequestMessageExtensions
    {
        public static bool UrlContains(this MDTWebRequestMessage mdtWebRequest, IEnumerable<string> requiredElements)
        {
            if (mdtWebRequest == null)
                return false;

            if (requiredElements == null)
                return true;

            var requestElements = $"{mdtWebRequest}".Split('/', '?');
            return requiredElements.All(it => requestElements.Contains(it));
        }
    }
}
