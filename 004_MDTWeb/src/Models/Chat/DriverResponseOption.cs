/*
 * A selectable response to a message; its selection is view state only.
 */
using SQLite;

namespace MDTWeb.Models.Chat
{
    public class DriverResponseOption : DriverMessageAction
    {
        bool isSelected;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Ignore keeps IsSelected out of the SQLite table, so a reloaded option starts unselected.
        /// </summary>
        [Ignore]
        public bool IsSelected
        {
            get => isSelected;
            set => SetPropertyAndNotifyChanged(ref isSelected, value);
        }
    }
}
