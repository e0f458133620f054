using System;

namespace FenviLix
{
    /// <summary>
    /// Side-menu entry: the page type is created when the entry is picked.
    /// </summary>
    public class SubMenuItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
    }
}
