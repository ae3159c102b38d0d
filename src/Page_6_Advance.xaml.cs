/*
 * Page that shows the folders under a fixed subfolder of the application directory as a tree and
 * opens the selected folder in a WebBrowser control. The constructor builds the whole tree at
 * once, skipping subfolders named AppInstall. If the root folder is missing, the constructor shows
 * an error and sets a flag, and Page_Loaded then raises the back event. Every navigation of the
 * viewer goes through an extension filter that lets through only URIs with no extension or one of
 * four listed extensions.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace ZenreRia
{
    /// <summary>
    /// Interaction logic for Page_6_Advance.xaml
    /// </summary>
    public partial class Page_6_Advance : Page
    {
        /// <summary>
        /// Static events: a handler attached once serves every instance of the page, and it must be
        /// attached before anything raises them, because they are invoked without a null check.
        /// </summary>
        public static event EventHandler Evn_Exit;
        public static event EventHandler Evn_Back;
        /// <summary>
        /// Set only by the constructor when the root folder is missing; read once, in Page_Loaded.
        /// </summary>
        private bool loadingError = false;

        public Page_6_Advance()
        {
            InitializeComponent();
            String AppCurrentLoc = AppDomain.CurrentDomain.BaseDirectory;

            // Attach the Navigating event handler to the WebBrowser control
            pdfWebViewer.Navigating += pdfWebViewer_Navigating;
            // If the folder is missing the tree stays empty and the page asks to leave once it has
            // loaded.
            if (Directory.Exists(AppCurrentLoc + "\\Solnovan"))
            {
                LoadFolderStructure(AppCurrentLoc + "\\Solnovan", MyTreeView);
            }
            else
            {
                MessageBox.Show("Advanced folder does not exist!\nPlease contact Solnovan for support.", "Advanced Error", MessageBoxButton.OK, MessageBoxImage.Error);
                loadingError = true;
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The failure recorded by the constructor is acted on here, after loading, by raising
            // the back event; a handler must be attached by then.
            if (loadingError)
            {
                Evn_Back();
            }
        }

        private void btn_Exit_Click(object sender, RoutedEventArgs e)
        {
            Evn_Exit();
        }

        private void btn_Back_Click(object sender, RoutedEventArgs e)
        {
            Evn_Back();
        }

        /// <summary>
        /// Tag holds the folder's full path, set in CreateTreeViewItem, so the viewer is pointed at
        /// the folder itself and shows its contents.
        /// </summary>
        private void FileTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Check if the selected item is a TreeViewItem
            if (MyTreeView.SelectedItem is TreeViewItem selectedTreeViewItem)
            {
                Console.WriteLine($"Selected: {selectedTreeViewItem.Tag}");
                // Any failure from Navigate is ignored, leaving the viewer on whatever it showed
                // before.
                try
                {
                    // From the first selection on, mouse hits no longer reach the viewer.
                    pdfWebViewer.IsHitTestVisible = false;
                    // Navigate the WebBrowser control to the selected folder
                    pdfWebViewer.Navigate(selectedTreeViewItem.Tag.ToString());
                }
                catch (Exception)
                {
                    // Do nothing
                }

            }
        }

        private void mnu_Copy_Click(object sender, RoutedEventArgs e)
        {
        }

        // Event handler for the Navigating event
        private void pdfWebViewer_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Matching is done on the lower-cased extension of the whole URI. For example,
            // .../Docs/setup.EXE gives .exe, which is listed, so navigation goes ahead.
            // .../Docs/manual.pdf gives .pdf, which is not listed, so a warning is shown and
            // navigation is cancelled. A folder URI such as .../Docs has no extension and passes.
            // A folder whose name contains a dot, such as v1.2, yields .2 and is blocked.
            string[] allowedFileTypes = { ".zip", ".exe", ".bat", ".msi" };
            // Get the full URI of the navigating URL
            var fullUri = e.Uri?.AbsoluteUri;

            Console.WriteLine(fullUri);
            // Check if the full URI is not empty
            if (fullUri != null)
            {
                // Get the file name from the URI
                string fileType = System.IO.Path.GetExtension(fullUri).ToLower();
                // fileName is only written to the console.
                string fileName = System.IO.Path.GetFileName(fullUri).ToLower();
                Console.WriteLine("Wat is dit " + fileName);
                // Check if the file type is empty
                if (string.IsNullOrEmpty(fileType))
                {
                    Console.WriteLine("empty");
                }
                else
                {
                    // Check if the file type is in the allowed list
                    if (Array.IndexOf(allowedFileTypes, fileType) == -1)
                    {
                        // Cancel the navigation if the file type is not allowed
                        MessageBox.Show("The file type '" + fileType + "' is not allowed.", "Navigation Blocked", MessageBoxButton.OK, MessageBoxImage.Warning);
                        // Cancelling keeps the viewer on its current content.
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the whole subtree as a single root item; does nothing if the folder is gone by the
        /// time it is called.
        /// </summary>
        private void LoadFolderStructure(string folderPath, TreeView treeView)
        {
            if (Directory.Exists(folderPath))
            {
                DirectoryInfo rootDir = new DirectoryInfo(folderPath);
                TreeViewItem rootItem = CreateTreeViewItem(rootDir);

                treeView.Items.Add(rootItem);
                Console.WriteLine("RootItem - " + rootItem.Header?.ToString());
            }
        }
        /// <summary>
        /// Builds one item per directory, depth first, with every level read up front. Only folders
        /// become items, not files. A folder that cannot be listed makes GetDirectories throw, and
        /// the exception leaves the constructor.
        /// </summary>
        private TreeViewItem CreateTreeViewItem(DirectoryInfo directoryInfo)
        {
            TreeViewItem treeViewItem = new TreeViewItem
            {
                Header = directoryInfo.Name,
                Tag = directoryInfo.FullName
            };

            foreach (DirectoryInfo subDir in directoryInfo.GetDirectories())
            {
                // A subfolder and everything below it is left out when its ToString() text equals
                // AppInstall exactly, case included.
                if(subDir.ToString() != "AppInstall")
                {
                    treeViewItem.Items.Add(CreateTreeViewItem(subDir));
                }
                
            }

            return treeViewItem;
        }

        // Method to expand all TreeViewItems
        public void ExpandAll(TreeView treeView)
        {
            // Only items whose containers have been generated are expanded, because
            // ContainerFromItem returns null for the rest and those are skipped.
            foreach (object item in treeView.Items)
            {
                TreeViewItem treeViewItem = treeView.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (treeViewItem != null)
                {
                    ExpandAllNodes(treeViewItem);
                }
            }
        }

        // Helper method to expand all nodes recursively
        private void ExpandAllNodes(TreeViewItem treeViewItem)
        {
            treeViewItem.IsExpanded = true;

            if (treeViewItem.HasItems)
            {
                foreach (object item in treeViewItem.Items)
                {
                    // Children whose containers do not yet exist are skipped, so one call expands
                    // only the levels already realised on screen.
                    TreeViewItem childTreeViewItem = treeViewItem.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (childTreeViewItem != null)
                    {
                        ExpandAllNodes(childTreeViewItem);
                    }
                }
            }
        }

        /// <summary>
        /// This handler and the viewer handlers below it only write a tag word to the console.
        /// </summary>
        private void pdfWebViewer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("down");
        }

        private void pdfWebViewer_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("right");
        }

        private void pdfWebViewer_Navigated(object sender, NavigationEventArgs e)
        {
            Console.WriteLine("nav");
        }

        private void pdfWebViewer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("left");
        }

        private void pdfWebViewer_TextInput(object sender, TextCompositionEventArgs e)
        {
            Console.WriteLine("get");
        }

    }
}
