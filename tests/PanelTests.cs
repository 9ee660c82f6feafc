using System.Windows;
using FolderBrowser;
using Renmelor.Pixort.DomainModel;
using Xunit;

namespace Pixort.Tests
{
    public class PanelTests
    {
        [Fact]
        public void EditingATagSwitchesItsDestinationAndBrowsesForAnAbsoluteFolder()
        {
            var tag = new Tag("Family");
            var dialogs = new AnsweringScanner();
            var editor = new TagEditorViewModel(tag, dialogs);

            editor.IsAbsoluteChecked = true;
            Assert.Equal(DestinationType.Absolute, tag.DestinationType);
            Assert.False(editor.IsRelativeChecked);

            dialogs.Folder = "/photos/family";
            editor.BrowseAbsolutePathCommand.Execute(null);
            Assert.Equal("/photos/family", tag.DestinationAbsolutePath);

            dialogs.Folder = null;
            editor.BrowseAbsolutePathCommand.Execute(null);
            Assert.Equal("/photos/family", tag.DestinationAbsolutePath);
        }

        [Fact]
        public void TheReviewGridFitsItsCellsToThePhotosShape()
        {
            var landscape = new Size(400, 300);
            var portrait = new Size(300, 400);

            var four = GridLayoutCalculator.CalculateGrid(800, 600, new[] { landscape, landscape, landscape, landscape });
            Assert.Equal(2, four.ColumnCount);
            Assert.Equal(2, four.RowCount);

            var two = GridLayoutCalculator.CalculateGrid(800, 600, new[] { portrait, portrait });
            Assert.Equal(2, two.ColumnCount);
            Assert.Equal(1, two.RowCount);

            var tall = GridLayoutCalculator.CalculateGrid(300, 900, new[] { landscape, landscape });
            Assert.Equal(1, tall.ColumnCount);
            Assert.Equal(2, tall.RowCount);
        }
    }
}
