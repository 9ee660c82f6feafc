using System;
using System.IO;
using System.Linq;
using Caching;
using Microsoft.Win32;
using Renmelor.Pixort.DomainModel;
using Support;
using Xunit;

namespace Pixort.Tests
{
    public class CoreRuleTests
    {
        private static Photo PhotoAt(string path)
        {
            return new Photo(new[] { new BitmapFile(path) });
        }

        [Fact]
        public void RebalanceMovesASelectionOfTaggedPhotosToTheNextUntaggedOneOrTheDesk()
        {
            var photos = new[] { "a", "b", "c", "d" }.Select(n => PhotoAt("/p/" + n + ".126")).ToArray();
            var project = new Project("/p", photos);
            var tag = new Tag("Family");
            photos[1].Tag = tag;
            project.SelectedPhotos = new[] { photos[1] };

            project.RebalanceSelection();
            Assert.Equal(new[] { photos[2] }, project.SelectedPhotos);

            photos[2].Tag = tag;
            photos[3].Tag = tag;
            project.RebalanceSelection();
            Assert.Equal(new[] { photos[0] }, project.SelectedPhotos);

            photos[0].Tag = tag;
            photos[3].Tag = null;
            project.DeskPhotos = new[] { photos[3], photos[2] };
            project.RebalanceSelection();
            Assert.Equal(new[] { photos[3] }, project.DeskPhotos);
            Assert.Equal(new[] { photos[3] }, project.SelectedPhotos);
        }

        [Fact]
        public void OrganizingRefusesAProjectWithFilesOutsideItsRootFolder()
        {
            using (var folder = new TestFolder("a.126"))
            {
                var inside = PhotoAt(folder.Combine("a.126"));
                var outside = PhotoAt(Path.Combine(Path.GetTempPath(), "elsewhere.126"));
                inside.Tag = new Tag("Family");
                var project = new Project(folder.Path, new[] { inside, outside });

                Assert.Throws<ArgumentException>(() => new PhotoOrganizer(new FileSystem()).OrganizePhotos(project, PhotoOrganizer.TransferMode.Move));
                Assert.True(File.Exists(folder.Combine("a.126")));
                Assert.False(Directory.Exists(folder.Combine("Family")));
            }
        }

        [Fact]
        public void TheTrialRunsFromTheFirstCheckEndsAfterThirtyDaysAndNoInvalidKeyPassesIt()
        {
            using (var folder = new TestFolder())
            {
                var keyPath = @"Software\PixortTests\" + Guid.NewGuid().ToString("N");
                try
                {
                    var store = new RegistrySettingsStore(keyPath + @"\License", keyPath + @"\Install", folder.Path);
                    Assert.Null(store.InstallDate);
                    Assert.Equal(TaskState.Running, store.CurrentState);
                    Assert.NotNull(store.InstallDate);

                    store.InstallDate = DateTime.Now.AddDays(-31);
                    store.LicenseKey = "19173-37402-00021413-0000000000000000";
                    Assert.Equal(TaskState.Done, store.CurrentState);

                    Registry.CurrentUser.DeleteSubKeyTree(keyPath + @"\Install");
                    var fromFile = new RegistrySettingsStore(keyPath + @"\License", keyPath + @"\Install", folder.Path);
                    Assert.Equal(TaskState.Done, fromFile.CurrentState);
                    Assert.Equal("19173-37402-00021413-0000000000000000", fromFile.LicenseKey);
                }
                finally
                {
                    Registry.CurrentUser.DeleteSubKeyTree(keyPath, false);
                }
            }
        }
    }
}
