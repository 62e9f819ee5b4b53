/*
 * Tests a settings object that keeps a password, a folder list and five renameable command names
 * in data.xml in the user's isolated store. The constructor deletes that file so each test starts
 * from first-run defaults. Tests then create an instance, change it, and often open a fresh
 * instance to check that the change reached the file. Every instance shares that one file.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using Xunit;

// All tests share the one data.xml in the user's isolated store.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FolderHider.Tests
{
    public class InteropINVarsTests
    {
        readonly IsolatedStorageFile _store;

        /// <summary>
        /// xUnit builds a new class instance for each test, so this reset runs before every test.
        /// </summary>
        public InteropINVarsTests()
        {
            // Earlier instances save from their finalizer: let them run before the file is removed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The store is scoped to user and assembly, and Open hands this same store to each
            // object under test.
            _store = IsolatedStorageFile.GetUserStoreForAssembly();
            if (_store.FileExists("data.xml"))
                _store.DeleteFile("data.xml");
        }

        InteropINVars Open()
        {
            return new InteropINVars(_store);
        }

        [Fact]
        public void FirstRunWritesDefaults()
        {
            // Constructing an instance alone is expected to create the file, since no other call
            // comes before the check.
            Open();

            Assert.True(_store.FileExists("data.xml"));
            InteropINVars ini = Open();
            Assert.Equal("pass", ini.KEY);
            Assert.Empty(ini.Folders);
        }

        [Fact]
        public void HelpListsTheCommandNames()
        {
            InteropINVars ini = Open();

            string[] names = new string[5];
            for (int i = 0; i < 5; i++)
                names[i] = ini.GetCommand(i);

            Assert.Equal(new[] { "Help", "ShowList", "ChangeKP", "FH", "ChgCMD" }, names);
        }

        [Fact]
        public void ShowListGivesTheSavedFolders()
        {
            InteropINVars ini = Open();
            ini.AddFolder("docs");
            ini.AddFolder("music");

            // Reading through a new instance shows that AddFolder saved to the file, not only to
            // memory.
            Assert.Equal(new List<string> { "docs", "music" }, Open().Folders);
        }

        [Fact]
        public void ChangeKPChangesThePassword()
        {
            InteropINVars ini = Open();

            ini.ChangePass("secret");

            Assert.Equal("secret", Open().KEY);
            Assert.Equal("secret", ini.KEY);
        }

        [Fact]
        public void FHAddsThenRemovesTheFolder()
        {
            Open().AddFolder("Docs");
            InteropINVars ini = Open();
            // "Docs" comes back as "docs", so removing "DOCS" only works if removal lowercases its
            // argument too.
            Assert.Equal(new List<string> { "docs" }, ini.Folders);

            ini.RemoveFolder("DOCS");

            Assert.Empty(ini.Folders);
        }

        [Fact]
        public void ChgCMDRenamesACommand()
        {
            InteropINVars ini = Open();

            // FH is at index 3 in the defaults, so renaming in place keeps index 3 and makes the
            // old name give -1.
            ini.SetCommand("Hide", ini.GetCommandIndex("FH"));

            InteropINVars reopened = Open();
            Assert.Equal(3, reopened.GetCommandIndex("Hide"));
            Assert.Equal("Hide", reopened.GetCommand(3));
            Assert.Equal(-1, reopened.GetCommandIndex("FH"));
        }

        [Fact]
        public void FolderNamesAreStoredLowerCasedAndOnce()
        {
            InteropINVars ini = Open();

            ini.AddFolder("Docs");
            ini.AddFolder("docs");

            Assert.Equal(new List<string> { "docs" }, ini.Folders);
        }

        [Fact]
        public void EmptyNewPasswordIsIgnored()
        {
            InteropINVars ini = Open();

            ini.ChangePass("");
            ini.ChangePass(null);

            Assert.Equal("pass", ini.KEY);
        }

        [Fact]
        public void RemovingAnUnlistedFolderChangesNothing()
        {
            InteropINVars ini = Open();
            ini.AddFolder("docs");

            ini.RemoveFolder("music");

            Assert.Equal(new List<string> { "docs" }, ini.Folders);
        }

        [Fact]
        public void UnknownNameAndIndexGiveNothing()
        {
            InteropINVars ini = Open();

            Assert.Equal(-1, ini.GetCommandIndex("Nope"));
            Assert.Null(ini.GetCommand(-1));
            // Valid indexes are 0 to 4, so 5 is one past the end.
            Assert.Null(ini.GetCommand(5));
        }
    }
}
