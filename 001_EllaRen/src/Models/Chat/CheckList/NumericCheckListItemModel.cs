/*
 * Numeric checklist item whose HasRequiredValue holds only while Answer parses as an int,
 * recomputed whenever Answer changes.
 */
using System.ComponentModel;
using MDTWeb.Models.Chat;

namespace EllaRen.Models.Chat.CheckList
{
    public class NumericCheckListItemModel : InputCheckListItemModel
    {
        public NumericCheckListItemModel(DriverCheckListItem checklistItem) : base(checklistItem)
        {
            // A null item skips both the initial check and the Answer subscription.
            if (checklistItem == null)
                return;

            UpdateHasRequiredValue();
            PropertyChanged += NumericCheckListItem_PropertyChanged;
        }

        private void NumericCheckListItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e?.PropertyName == nameof(Answer))
            {
                UpdateHasRequiredValue();
            }
        }

        private void UpdateHasRequiredValue()
        {
            // "12" and "-3" count, while "1.5", whitespace and values beyond Int32 range do not.
            HasRequiredValue = !string.IsNullOrWhiteSpace(Answer) && int.TryParse(Answer, out var _);
        }
    }
}
