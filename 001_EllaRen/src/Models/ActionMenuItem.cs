using System;
using System.Threading.Tasks;

namespace EllaRen.Models
{
    /// <summary>
    /// A menu row whose tap runs Action.
    /// </summary>
    public class ActionMenuItem : MenuItem
    {
        public Func<Task> Action { get; set; }
    }
}
