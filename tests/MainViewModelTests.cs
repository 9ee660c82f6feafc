using System.IO;
using System.Linq;
using Caching;
using Renmelor.Pixort.Core;
using Renmelor.Pixort.DomainModel;
using Support;
using Xunit;

namespace Pixort.Tests
{
    public class MainViewModelTests
    {
        private static MainViewModel Open(TestFolder folder, AnsweringScanner scanner, bool subfolders = false)
        {
            var model = new MainViewModel(new ApplicationSettings(), new FileSystem(), scanner, null)
            {
                DefaultTags = new[] { new Tag("Family"), new Tag("Trips") }
            };
            model.OpenProject(folder.Path, subfolders);
            return model;
        }

        private static Photo Named(MainViewModel model, string name)
        {
            return model.Project.Photos.Single(p => p.Name == name);
        }

        [Theory]
        [InlineData(false, new[] { "a", "b", "clip" })]
        [InlineData(true, new[] { "a", "a", "b", "clip" })]
        public void OpeningAFolderScansItsPhotosIntoANewProjectWithCopiesOfTheDefaultTags(bool subfolders, string[] names)
        {
            using (var folder = new TestFolder("a.126", "a.3gp", "b.126", "sub/a.126", "clip.jpg", "notes.txt"))
            {
                var model = Open(folder, new AnsweringScanner(), subfolders);

                Assert.Equal(names, model.Project.Photos.Select(p => p.Name).OrderBy(n => n));
                Assert.Equal(2, model.Project.Photos.First(p => p.Name == "a" && p.Files.First().Path == folder.Combine("a.126")).Files.Count());
                Assert.Equal(MediaKind.Video, Named(model, "clip").MediaType);
                Assert.Equal(new[] { "Family", "Trips" }, model.Project.Tags.Select(t => t.Name));
                Assert.DoesNotContain(model.Project.Tags, model.DefaultTags.Contains);
                Assert.Equal(folder.Path, model.Project.RootFolder);
            }
        }

        [Fact]
        public void ASavedProjectIsLoadedOnlyWhenTheUserAgrees()
        {
            using (var folder = new TestFolder("a.126", "b.126"))
            {
                var first = Open(folder, new AnsweringScanner());
                Named(first, "a").Tag = first.Project.Tags.Last();
                first.Project.Save();

                var agreeing = new AnsweringScanner();
                var loaded = Open(folder, agreeing);
                Assert.Equal(1, agreeing.Questions);
                Assert.Same(loaded.Project.Tags.Last(), Named(loaded, "a").Tag);

                var refusing = Open(folder, new AnsweringScanner { Answer = false });
                Assert.All(refusing.Project.Photos, p => Assert.Null(p.Tag));

                File.WriteAllText(folder.Combine(Settings.ProjectFileName), "not a project");
                Assert.Equal(2, Open(folder, new AnsweringScanner()).Project.Photos.Count());
            }
        }

        [Fact]
        public void NumberKeysTagTheFocusedPhotoSaveAndMoveTheSelectionOn()
        {
            using (var folder = new TestFolder("a.126", "b.126"))
            {
                var model = Open(folder, new AnsweringScanner());
                var photo = model.Project.UnsortedPhotos.First();
                var other = model.Project.UnsortedPhotos.Last();
                model.Project.SelectedPhotos = new[] { photo };
                model.FocusedPhoto = photo;

                model.TagCommand.Execute("2");
                Assert.Same(model.Project.Tags.ElementAt(1), photo.Tag);
                Assert.True(File.Exists(folder.Combine(Settings.ProjectFileName)));
                Assert.Equal(new[] { other }, model.Project.SelectedPhotos);
                Assert.Equal(new[] { other }, model.Project.UnsortedPhotos);

                model.TagCommand.Execute("9");
                Assert.Same(model.Project.Tags.ElementAt(1), photo.Tag);

                model.TagCommand.Execute("0");
                Assert.Null(photo.Tag);
            }
        }

        [Fact]
        public void PreviousAndNextStepThroughTheUnsortedPhotosAndStopAtTheEnds()
        {
            using (var folder = new TestFolder("a.126", "b.126", "c.126"))
            {
                var model = Open(folder, new AnsweringScanner());
                var photos = model.Project.UnsortedPhotos.ToList();
                model.Project.SelectedPhotos = new[] { photos[1] };

                model.NextCommand.Execute(null);
                Assert.Equal(new[] { photos[2] }, model.Project.SelectedPhotos);
                model.NextCommand.Execute(null);
                Assert.Equal(new[] { photos[2] }, model.Project.SelectedPhotos);

                model.Project.SelectedPhotos = new[] { photos[1], photos[2] };
                model.PreviousCommand.Execute(null);
                Assert.Equal(new[] { photos[0] }, model.Project.SelectedPhotos);
                model.PreviousCommand.Execute(null);
                Assert.Equal(new[] { photos[0] }, model.Project.SelectedPhotos);
            }
        }

        [Fact]
        public void RotateTurnsTheFocusedPhotoAQuarterEachWay()
        {
            using (var folder = new TestFolder("a.126"))
            {
                var model = Open(folder, new AnsweringScanner());
                var photo = model.Project.Photos.Single();
                Assert.False(model.RotateCwCommand.CanExecute(null));
                model.FocusedPhoto = photo;

                model.RotateCwCommand.Execute(null);
                Assert.Equal(Rotation.Deg90, photo.Rotation);
                model.RotateCcwCommand.Execute(null);
                model.RotateCcwCommand.Execute(null);
                Assert.Equal(Rotation.Deg270, photo.Rotation);
                model.RotateCwCommand.Execute(null);
                Assert.Equal(Rotation.Deg0, photo.Rotation);
            }
        }

        [Fact]
        public void MoveTakesEveryTaggedPhotosFilesIntoItsTagFolderAndRescans()
        {
            using (var folder = new TestFolder("a.126", "a.3gp", "b.126"))
            {
                var scanner = new AnsweringScanner();
                var model = Open(folder, scanner);
                Assert.False(model.ExecuteMoveCommand.CanExecute(null));
                Named(model, "a").Tag = model.Project.Tags.First();
                model.Close();

                model.ExecuteMoveCommand.Execute(null);

                Assert.True(File.Exists(folder.Combine("Family", "a.126")));
                Assert.True(File.Exists(folder.Combine("Family", "a.3gp")));
                Assert.False(File.Exists(folder.Combine("a.126")));
                Assert.Empty(scanner.Results);
                Assert.Equal(new[] { "b" }, model.Project.Photos.Select(p => p.Name));
            }
        }

        [Fact]
        public void CopyKeepsTheOriginalsAndListsEachFileThatFails()
        {
            using (var folder = new TestFolder("a.126", "b.126", "Elsewhere/b.126"))
            {
                var scanner = new AnsweringScanner();
                var model = Open(folder, scanner);
                var elsewhere = new Tag("Elsewhere") { DestinationType = DestinationType.Absolute, DestinationAbsolutePath = folder.Combine("Elsewhere") };
                Named(model, "a").Tag = model.Project.Tags.First();
                Named(model, "b").Tag = elsewhere;

                model.ExecuteCopyCommand.Execute(null);

                Assert.True(File.Exists(folder.Combine("Family", "a.126")));
                Assert.True(File.Exists(folder.Combine("a.126")));
                Assert.True(File.Exists(folder.Combine("b.126")));
                Assert.Single(scanner.Results);
                Assert.Equal(2, model.Project.Photos.Count());
                Assert.All(model.Project.Photos, p => Assert.Null(p.Tag));
            }
        }

        [Fact]
        public void ClosingSavesOnlyATaggedProjectAndPutsItsFolderFirstAmongTheRecentOnes()
        {
            using (var folder = new TestFolder("a.126"))
            {
                var model = Open(folder, new AnsweringScanner());
                model.RecentFolders = new[] { "x", folder.Path, "y" }.ToList();

                model.Close();
                Assert.False(File.Exists(folder.Combine(Settings.ProjectFileName)));
                Assert.Equal(new[] { "x", folder.Path, "y" }, model.RecentFolders);

                model.Project.Photos.Single().Tag = model.Project.Tags.First();
                model.Close();
                Assert.True(File.Exists(folder.Combine(Settings.ProjectFileName)));
                Assert.Equal(new[] { folder.Path, "x", "y" }, model.RecentFolders);
            }
        }

        [Fact]
        public void SavingDefaultTagsCopiesTheProjectsTagsOnlyAfterConfirmation()
        {
            using (var folder = new TestFolder("a.126"))
            {
                var scanner = new AnsweringScanner();
                var model = Open(folder, scanner);
                var defaults = model.DefaultTags;
                model.Project.Tags = model.Project.Tags.Concat(new[] { new Tag("Pets") { DestinationType = DestinationType.Absolute } }).ToList();

                scanner.Answer = false;
                model.SaveDefaultTags();
                Assert.Same(defaults, model.DefaultTags);

                scanner.Answer = true;
                model.SaveDefaultTags();
                Assert.Equal(new[] { "Family", "Trips", "Pets" }, model.DefaultTags.Select(t => t.Name));
                Assert.Equal(DestinationType.Absolute, model.DefaultTags.Last().DestinationType);
                Assert.DoesNotContain(model.DefaultTags, model.Project.Tags.Contains);
            }
        }
    }
}
