using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EllaRen.Resources;
using Xamarin.Forms;

namespace EllaRen.Views.Custom
{
    /// <summary>
    /// Asks the driver, in an action sheet on the given page, why the customer was a no-show.
    /// </summary>
    public class NoShowDialog
    {
        /// <summary>
        /// The reasons the backend knows, by id.
        /// </summary>
        public static readonly IReadOnlyDictionary<int, string> ReportNoShowReasons = new Dictionary<int, string>
        {
            { 1, AppResources.NoShowReasonNotPresent },
            { 2, AppResources.NoShowReasonRefused },
            { 3, AppResources.NoShowReasonOther }
        };

        private readonly Page page;

        public NoShowDialog(Page page)
        {
            this.page = page;
        }

        /// <summary>
        /// True when the sheet was closed without a reason.
        /// </summary>
        public bool UserCancelled { get; private set; } = true;

        public int PickedReasonId { get; private set; }

        public async Task Show()
        {
            var picked = await page.DisplayActionSheet(AppResources.NoShowReasonTitle, AppResources.Cancel, null, ReportNoShowReasons.Values.ToArray());
            var reason = ReportNoShowReasons.FirstOrDefault(it => it.Value == picked);
            UserCancelled = reason.Value == null;
            PickedReasonId = reason.Key;
        }
    }
}
