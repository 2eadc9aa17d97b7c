/*
 * Picks the view for each checklist item in a Xamarin.Forms list. The four templates are built
 * once in the constructor and reused for every item. OnSelectTemplate maps the item's ItemType to
 * one of them.
 */
using EllaRen.Models.Chat.CheckList;
using EllaRen.ViewModels;
using SolneTor;
using MDTWeb.Enums;
using Xamarin.Forms;

namespace EllaRen.Views.Templates.CheckListTemplates
{
    public class CheckListTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate finalStepTemplate;
        private readonly DataTemplate multipleChoiceTemplate;
        private readonly DataTemplate openAnswerTemplate;
        private readonly DataTemplate numericAnswerTemplate;

        public CheckListTemplateSelector()
        {
            finalStepTemplate = new DataTemplate(typeof(FinalStepTemplate));
            numericAnswerTemplate = new DataTemplate(typeof(NumericAnswerTemplate));
            multipleChoiceTemplate = new DataTemplate(typeof(MultipleChoiceTemplate));
            openAnswerTemplate = new DataTemplate(typeof(OpenAnswerTemplate));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Anything that is not a CheckListItemModel, or a call without a container, gets no
            // template.
            if (!(item is CheckListItemModel messageItem) || container == null)
            {
                return null;
            }

            // A null Message is logged with a fixed fallback text instead.
            new Logger().Debug($"CheckListTemplateSelector OnSelectTemplate {messageItem.Message ?? "Final!"}");
            switch (messageItem.ItemType)
            {
                // Single and multiple choice items share one template.
                case MessageItemType.SingleChoice:
                case MessageItemType.MultipleChoice:
                    return multipleChoiceTemplate;
                case MessageItemType.NumericInput:
                    return numericAnswerTemplate;
                case MessageItemType.FreeInput:
                    return openAnswerTemplate;
                // Any other ItemType value falls through to the final step view.
                default:
                    return finalStepTemplate;
            }
        }
    }
}
