using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Caching;
using Renmelor.Pixort.Core;
using Renmelor.Pixort.DomainModel;
using Support;
using Xunit;

namespace Pixort.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheSavedStateComesBackAsItWasWritten()
        {
            using (var folder = new TestFolder())
            {
                var state = new PersistedState
                {
                    WindowSize = new Size(800, 500),
                    WindowPosition = new Point(12, 34),
                    IsMaximized = true,
                    IsPanMode = true,
                    LastFolderPath = folder.Path,
                    DefaultTags = new[] { new Tag("Pets") { DestinationType = DestinationType.Absolute, DestinationAbsolutePath = "/pets" } },
                    RecentFolders = new[] { "/a", "/b" },
                    ApplicationSettings = new ApplicationSettings { ExternalApplicationPath = "/bin/viewer" }
                };
                var file = folder.Combine("State.xml");
                XmlObjectSerializer.SaveObject(state, file);

                var loaded = XmlObjectSerializer.LoadObject<PersistedState>(file);

                Assert.Equal(new Size(800, 500), loaded.WindowSize);
                Assert.Equal(new Point(12, 34), loaded.WindowPosition);
                Assert.True(loaded.IsMaximized);
                Assert.True(loaded.IsPanMode);
                Assert.Equal(folder.Path, loaded.LastFolderPath);
                Assert.Equal("/pets", loaded.DefaultTags.Single().DestinationAbsolutePath);
                Assert.Equal(new[] { "/a", "/b" }, loaded.RecentFolders);
                Assert.Equal("/bin/viewer", loaded.ApplicationSettings.ExternalApplicationPath);
            }
        }

        [Fact]
        public void AnOlderStateFileGetsTheDefaultsItLacks()
        {
            using (var folder = new TestFolder())
            {
                var file = folder.Combine("State.xml");
                XmlObjectSerializer.SaveObject(new PersistedState { DefaultTags = new Tag[0], RecentFolders = null, ApplicationSettings = null }, file);

                var loaded = XmlObjectSerializer.LoadObject<PersistedState>(file);

                Assert.Equal(new[] { "Indoors", "Outside", "Special" }, loaded.DefaultTags.Select(t => t.Name));
                Assert.Empty(loaded.RecentFolders);
                Assert.NotNull(loaded.ApplicationSettings.ExternalApplicationPath);
            }
        }

        [Fact]
        public void OpenExternalHandsThePhotosFirstFileToTheProgramSetInSettings()
        {
            using (var folder = new TestFolder("a b.126", "a b.3gp"))
            {
                var program = folder.Combine("viewer.sh");
                File.WriteAllText(program, "#!/bin/sh\necho \"$1\" > \"$0.out\"\n");
                System.Diagnostics.Process.Start("chmod", "+x \"" + program + "\"").WaitForExit();
                var model = new MainViewModel(new ApplicationSettings { ExternalApplicationPath = program }, new FileSystem(), new AnsweringScanner(), null);
                model.OpenProject(folder.Path, false);
                model.FocusedPhoto = model.Project.Photos.Single();

                model.OpenExternalCommand.Execute(null);

                for (var wait = 0; wait < 50 && !File.Exists(program + ".out"); wait++)
                {
                    Thread.Sleep(100);
                }
                Thread.Sleep(100);
                Assert.Equal(folder.Combine("a b.126"), File.ReadAllText(program + ".out").Trim());
            }
        }
    }
}
