// Stands in for the phone's touch screen, keyboard and back key, and for reading its screen: each
// input command runs on the main thread against the views of the visible pages, found by their
// AutomationId; `show` writes the visible pages as text (list rows through their item templates).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace FormsHost
{
    public sealed partial class Host
    {
        readonly Dictionary<string, Action<string>> commands = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds a command (the head's device events); the handler gets the rest of the line, on the main thread.</summary>
        public void AddCommand(string name, Action<string> handler) => commands[name] = handler;

        /// <summary>Runs commands a line at a time until `quit` or the end of input.</summary>
        public void RunLoop(TextReader input, bool echo = false)
        {
            string line;
            while (!HasQuit && (line = input.ReadLine()) != null)
            {
                if (echo) WriteLine("> " + line);
                Run(line);
            }
            Quit();
        }

        /// <summary>Runs one command on the main thread, then waits for the app to settle.</summary>
        public void Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            var space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            if (command.Equals("quit", StringComparison.OrdinalIgnoreCase))
            {
                Quit();
                return;
            }
            try
            {
                MainThread.Invoke(() => Execute(command.ToLowerInvariant(), rest));
            }
            catch (Exception ex)
            {
                WriteLine($"unhandled exception: {ex}");
            }
            WaitForIdle();
        }

        /// <summary>Runs a command and returns what it wrote.</summary>
        public string RunAndCapture(string line)
        {
            var previous = Out;
            var captured = new StringWriter();
            lock (outputLock) Out = captured;
            try { Run(line); }
            finally { lock (outputLock) Out = previous; }
            return captured.ToString();
        }

        void Execute(string command, string rest)
        {
            var (id, argument) = SplitFirst(rest);
            switch (command)
            {
                case "enter": Enter(id, argument); break;
                case "tap": Tap(rest); break;
                case "select": Select(id, argument); break;
                case "answer":
                    if (!Answer(rest)) WriteLine(OpenDialog == null ? "no alert is open" : $"no button '{rest}': {DescribeDialog(OpenDialog)}");
                    break;
                case "back": Back(); break;
                case "show": var screen = Show(); lock (outputLock) Out.Write(screen); break;
                case "offline": SetConnectivity(false); break;
                case "online": SetConnectivity(true); break;
                case "notifications":
                    if (rest == "off" || rest == "on") NotificationsEnabled = rest == "on";
                    else WriteLine("usage: notifications off|on");
                    break;
                default:
                    if (commands.TryGetValue(command, out var handler)) handler(rest);
                    else WriteLine($"unknown command '{command}': enter, tap, select, answer, back, show, offline, online, notifications, {string.Join(", ", commands.Keys)}, quit");
                    break;
            }
        }

        static (string, string) SplitFirst(string text)
        {
            var space = text.IndexOf(' ');
            return space < 0 ? (text, "") : (text.Substring(0, space), text.Substring(space + 1));
        }

        /// <summary>The phone's network state (AppServices.cs).</summary>
        partial void SetConnectivity(bool online);

        /// <summary>The window's soft-input mode, once the app has set one (AppServices.cs).</summary>
        partial void DescribeKeyboard(ref string line);

        #region Finding views

        /// <summary>An element on screen; Row >= 0 when it is in row Row of the list ItemsView.</summary>
        public sealed class Node
        {
            public Element Element;
            public View ItemsView;
            public int Row = -1;
        }

        /// <summary>The visible elements of the visible pages, the top page first, list rows included.</summary>
        IEnumerable<Node> VisibleNodes() =>
            VisibleContentPages.Reverse().SelectMany(page => Visit(page, null, -1, includeRows: true));

        public Element Find(string automationId) => FindNode(automationId)?.Element;

        /// <summary>By AutomationId, else a button showing that text (popups' buttons have no id), else its accessibility name.</summary>
        Node FindNode(string automationId) =>
            VisibleNodes().FirstOrDefault(n => n.Element.AutomationId == automationId) ??
            VisibleNodes().FirstOrDefault(n => n.Element is Button button && string.Equals(button.Text, automationId, StringComparison.OrdinalIgnoreCase)) ??
            VisibleNodes().FirstOrDefault(n => AutomationProperties.GetName(n.Element) == automationId);

        static IEnumerable<Node> Visit(Element element, View itemsView, int row, bool includeRows)
        {
            if (element is VisualElement visual && !visual.IsVisible) yield break;
            yield return new Node { Element = element, ItemsView = itemsView, Row = row };
            if (element is ListView || element is ItemsView)
            {
                if (!includeRows) yield break;
                foreach (var (index, content) in Rows((View)element))
                {
                    if (content == null) continue;
                    foreach (var node in Visit(content, (View)element, index, true)) yield return node;
                }
                yield break;
            }
            IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
            if (element is ViewCell viewCell && viewCell.View != null && !children.Contains(viewCell.View))
                children = children.Concat(new[] { viewCell.View });
            foreach (var child in children.ToList())
            {
                foreach (var node in Visit(child, itemsView, row, includeRows)) yield return node;
            }
        }

        /// <summary>
        /// The rows a list shows, each made from its item template (or the template its selector
        /// picks) with the item as binding context; group headers come with index -1. A carousel
        /// shows its current item only.
        /// </summary>
        static IEnumerable<(int Index, Element Content)> Rows(View itemsView)
        {
            DataTemplate template, headerTemplate = null;
            IEnumerable source;
            bool grouped;
            switch (itemsView)
            {
                case ListView listView:
                    (template, source, grouped, headerTemplate) = (listView.ItemTemplate, listView.ItemsSource, listView.IsGroupingEnabled, listView.GroupHeaderTemplate);
                    break;
                case CarouselView carousel:
                    var current = carousel.ItemsSource?.Cast<object>().ElementAtOrDefault(carousel.Position);
                    (template, source, grouped) = (carousel.ItemTemplate, current == null ? null : new[] { current }, false);
                    break;
                case GroupableItemsView groupable:
                    (template, source, grouped, headerTemplate) = (groupable.ItemTemplate, groupable.ItemsSource, groupable.IsGrouped, groupable.GroupHeaderTemplate);
                    break;
                case ItemsView items:
                    (template, source, grouped) = (items.ItemTemplate, items.ItemsSource, false);
                    break;
                default:
                    yield break;
            }
            if (source == null) yield break;
            int index = 0;
            // Every row of the list is built anew from its template on each call, not only the
            // rows a phone would have on screen. A row template's constructor and bindings
            // therefore run again for each lookup. FindNode can enumerate the visible nodes up to
            // three times, so one lookup may build the rows three times.
            foreach (var entry in source.Cast<object>().ToList())
            {
                if (!grouped)
                {
                    yield return (index++, CreateRow(template, entry, itemsView));
                    continue;
                }
                yield return (-1, CreateRow(headerTemplate, entry, itemsView));
                foreach (var item in ((IEnumerable)entry).Cast<object>().ToList())
                    yield return (index++, CreateRow(template, item, itemsView));
            }
        }

        static Element CreateRow(DataTemplate template, object item, View itemsView)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, itemsView);
            if (template == null)
                return item == null ? null : new Label { Text = item.ToString(), Parent = itemsView };
            var content = (Element)template.CreateContent();
            content.BindingContext = item;
            content.Parent = itemsView;
            return content;
        }

        /// <summary>The items of a list in row order, groups flattened, with their group and place in it.</summary>
        static List<(object Item, int Group, int InGroup)> Items(IEnumerable source, bool grouped)
        {
            var items = new List<(object, int, int)>();
            if (source == null) return items;
            int group = 0;
            foreach (var entry in source)
            {
                if (!grouped) { items.Add((entry, 0, items.Count)); continue; }
                int inGroup = 0;
                foreach (var item in (IEnumerable)entry) items.Add((item, group, inGroup++));
                group++;
            }
            return items;
        }

        #endregion

        #region Input

        void Enter(string id, string text)
        {
            switch (Find(id))
            {
                case null: WriteLine($"no view '{id}' on screen"); break;
                // On a phone, a disabled or read-only field just ignores input; here the refusal
                // is written out instead.
                case InputView input when !input.IsEnabled || input.IsReadOnly: WriteLine($"'{id}' is disabled"); break;
                // The whole text is set at once, so a TextChanged handler sees one change instead
                // of one per keystroke. Neither Focused nor an Entry's Completed is raised, as
                // focusing the field and pressing the return key would.
                case InputView input: input.Text = text; break;
                default: WriteLine($"'{id}' takes no text"); break;
            }
        }

        void Tap(string id)
        {
            var node = FindNode(id);
            if (node == null)
            {
                var toolbarItem = VisibleContentPages.Reverse().SelectMany(p => p.ToolbarItems)
                    .FirstOrDefault(t => t.AutomationId == id || t.Text == id);
                if (toolbarItem != null) ((IMenuItemController)toolbarItem).Activate();
                else WriteLine($"no view '{id}' on screen");
                return;
            }
            if (node.Element is VisualElement visual && !visual.IsEnabled)
            {
                WriteLine($"'{id}' is disabled");
                return;
            }
            switch (node.Element)
            {
                // SendClicked raises Clicked and runs the button's Command, but not Pressed or
                // Released, which a finger on a phone's button also raises.
                case Button button: button.SendClicked(); return;
                case ImageButton imageButton: imageButton.SendClicked(); return;
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; return;
                case CheckBox checkBox: checkBox.IsChecked = !checkBox.IsChecked; return;
            }
            // A tap lands on the nearest view with a tap gesture, the view itself or one around it.
            for (var element = node.Element; element != null && element != node.ItemsView; element = element.Parent)
            {
                var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped((View)element);
                    return;
                }
            }
            if (node.Row >= 0)
            {
                SelectRow(node.ItemsView, node.Row);
                return;
            }
            WriteLine($"'{id}' does not respond to a tap");
        }

        void Select(string id, string argument)
        {
            var view = Find(id);
            if (view == null)
            {
                WriteLine($"no view '{id}' on screen");
                return;
            }
            if (!int.TryParse(argument, out var index))
            {
                WriteLine("usage: select <AutomationId> <index>");
                return;
            }
            if (view is Picker picker)
            {
                if (index < 0 || index >= picker.Items.Count) WriteLine($"'{id}' has no option {index}");
                else picker.SelectedIndex = index;
                return;
            }
            if (view is View itemsView && (view is ListView || view is ItemsView)) SelectRow(itemsView, index);
            else WriteLine($"'{id}' is no list or picker");
        }

        /// <summary>A finger on a row: a list view's row tap, a collection view's selection, a carousel's position.</summary>
        void SelectRow(View itemsView, int index)
        {
            switch (itemsView)
            {
                case ListView listView:
                    var rows = Items(listView.ItemsSource, listView.IsGroupingEnabled);
                    if (index < 0 || index >= rows.Count) break;
                    if (listView.IsGroupingEnabled) listView.NotifyRowTapped(rows[index].Group, rows[index].InGroup, null);
                    else listView.NotifyRowTapped(index, null);
                    return;
                case CarouselView carousel:
                    if (index < 0 || index >= (carousel.ItemsSource?.Cast<object>().Count() ?? 0)) break;
                    // Position is set outright, with no swipe or scroll animation between the
                    // items.
                    carousel.Position = index;
                    return;
                case SelectableItemsView selectable:
                    var items = Items(selectable.ItemsSource, (selectable as GroupableItemsView)?.IsGrouped == true);
                    if (index < 0 || index >= items.Count) break;
                    selectable.SelectedItem = items[index].Item;
                    return;
            }
            WriteLine($"'{itemsView.AutomationId}' has no row {index}");
        }

        /// <summary>The back key: closes the dialog, or the popup or modal page on top, else pops a navigation page.</summary>
        void Back()
        {
            if (CancelDialog()) return;
            var main = Application.Current?.MainPage;
            if (main == null) return;
            var modals = main.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed()) main.Navigation.PopModalAsync();
                return;
            }
            if (!main.SendBackButtonPressed()) WriteLine("back: nothing to go back to");
        }

        #endregion

        #region Show

        /// <summary>The visible pages as a person reads them, and the dialog on top.</summary>
        public string Show()
        {
            var text = new StringBuilder();
            foreach (var page in VisibleContentPages)
            {
                var isMenu = page.Parent is FlyoutPage flyoutPage && flyoutPage.Flyout == page;
                var title = string.IsNullOrEmpty(page.Title) ? "" : page.Title + " ";
                text.AppendLine($"== {(isMenu ? "menu: " : "")}{title}({page.GetType().Name})");
                foreach (var item in page.ToolbarItems) text.AppendLine($"  toolbar {Id(item)}{item.Text}");
                foreach (var node in Visit(page, null, -1, includeRows: false).Skip(1))
                {
                    var line = Describe(node.Element);
                    if (line != null) text.AppendLine("  " + line);
                    if (node.Element is ListView || node.Element is ItemsView)
                    {
                        foreach (var (index, content) in Rows((View)node.Element))
                        {
                            var texts = content == null ? "" : string.Join(" | ", Visit(content, null, -1, true).Select(n => RowText(n.Element)).Where(t => !string.IsNullOrWhiteSpace(t)));
                            text.AppendLine(index < 0 ? $"    -- {texts}" : $"    [{index}] {texts}");
                        }
                    }
                }
            }
            string keyboard = null;
            DescribeKeyboard(ref keyboard);
            if (keyboard != null) text.AppendLine(keyboard);
            var dialog = OpenDialog;
            if (dialog != null) text.AppendLine("open " + DescribeDialog(dialog));
            return text.ToString();
        }

        static string Id(Element element) => string.IsNullOrEmpty(element.AutomationId) ? "" : element.AutomationId + ": ";

        /// <summary>The label's text without icon font glyphs (private use characters), which no terminal shows.</summary>
        static string LabelText(Label label) =>
            new string(((label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text) ?? "")
                .Where(c => c < '\uE000' || c > '\uF8FF').ToArray());

        static string InputText(InputView input) =>
            input is Entry entry && entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : input.Text;

        static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    return string.IsNullOrWhiteSpace(text) ? null : $"label {Id(label)}{text}";
                case InputView input:
                    var placeholder = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder;
                    return $"entry {Id(input)}\"{InputText(input)}\"{(string.IsNullOrEmpty(input.Text) && !string.IsNullOrEmpty(placeholder) ? $" ({placeholder})" : "")}{(input.IsEnabled ? "" : " (disabled)")}";
                case Button button:
                    return $"button {Id(button)}{button.Text}{(button.IsEnabled ? "" : " (disabled)")}";
                case ImageButton imageButton:
                    return $"image button {Id(imageButton)}".TrimEnd(' ', ':');
                case Picker picker:
                    var options = picker.Items.Select((o, i) => $"{i}={o}");
                    return $"picker {Id(picker)}{(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : picker.Title)} [{string.Join(", ", options)}]";
                case Switch toggle:
                    return $"switch {Id(toggle)}{(toggle.IsToggled ? "on" : "off")}";
                case CheckBox checkBox:
                    return $"check box {Id(checkBox)}{(checkBox.IsChecked ? "checked" : "unchecked")}";
                case ListView _:
                case ItemsView _:
                    return $"list {Id(element)}".TrimEnd(' ', ':');
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && !string.IsNullOrEmpty(view.AutomationId):
                    return $"tap {view.AutomationId}";
                default:
                    return null;
            }
        }

        static string RowText(Element element)
        {
            switch (element)
            {
                case Label label: return LabelText(label);
                case InputView input: return InputText(input);
                case Button button: return $"[{button.Text}]";
                case ImageButton imageButton when AutomationProperties.GetName(imageButton) != null: return AutomationProperties.GetName(imageButton);
                case TextCell cell: return string.IsNullOrEmpty(cell.Detail) ? cell.Text : cell.Text + " | " + cell.Detail;
                default: return null;
            }
        }

        #endregion
    }
}
