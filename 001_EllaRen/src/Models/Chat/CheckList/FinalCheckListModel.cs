/*
 * A checklist item built with no source data that contributes no answers.
 */
using MDTWeb.Models.Chat;
using System.Collections.Generic;
using System.Linq;

namespace EllaRen.Models.Chat.CheckList
{
    public class FinalCheckListModel : CheckListItemModel
    {
        public FinalCheckListModel() : base(null) { }

        /// <summary>
        /// Returns no answer values, so nothing is submitted for this item.
        /// </summary>
        public override IEnumerable<DriverCheckListAnswerValue> ToDriverCheckListAnswerValues()
        {
            return Enumerable.Empty<DriverCheckListAnswerValue>();
        }
    }
}
