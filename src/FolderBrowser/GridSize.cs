/*
 * Mutable value pair of column and row counts; it defines no equality members, and the analyzer
 * warning about that is suppressed.
 */
using System.Diagnostics.CodeAnalysis;
using Renmelor.Pixort.UiModel.Controls;
using System.Windows;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;

namespace FolderBrowser
{
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct GridSize
    {
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
    }
}
