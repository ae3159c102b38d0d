/*
 * Shows a tree of the Solnovan folder's subfolders and PDF files and displays the selected file in
 * the pdfWebViewer browser control. The constructor builds the whole tree in one pass through
 * LoadFolderStructure and the recursive CreateTreeViewItem, and stores each node's full path in
 * its Tag. The selection handler later reads that Tag to decide whether to clear the viewer or
 * navigate to the file. Every navigation passes through pdfWebViewer_Navigating, which cancels any
 * target whose extension is not .zip or .pdf. The menu handlers walk the generated item containers
 * to expand or collapse nodes, and the Exit and Back buttons only raise static events for other
 * code to act on.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Control = System.Windows.Controls.Control;
using TreeView = System.Windows.Controls.TreeView;

namespace ZenreRia
{
    /// <summary>
    /// Interaction logic for Page_3_Browse.xaml
    /// </summary>
    public partial class Page_3_Browse : System.Windows.Controls.Page
    {
        private StackPanel _stackPanel;
        string TreeHeader;
        string TreeTag;
        string foldername;



        /// <summary>
        /// These events are static, so subscribers attach to the class rather than to one page; the
        /// Exit and Back buttons raise them and leave the actual navigation to whoever subscribed.
        /// </summary>
        public static event EventHandler Evn_Exit;
        public static event EventHandler Evn_Back;


        /// <summary>
        /// Builds the document tree once, at construction, from the Solnovan folder under the
        /// application's base directory.
        /// </summary>
        public Page_3_Browse()
        {
            // BaseDirectory ends with a backslash, so joining with "\\Solnovan" yields a doubled
            // separator, which Windows path handling accepts.
            string assemblyLocation = AppDomain.CurrentDomain.BaseDirectory;
            // This must run before the viewer and tree are used, because it creates pdfWebViewer
            // and MyTreeView from the XAML.
            InitializeComponent();

            // Attach event handler to handle navigation events
            pdfWebViewer.Navigating += pdfWebViewer_Navigating;

            // If the Solnovan folder does not exist, the tree stays empty and no error is shown.
            LoadFolderStructure(assemblyLocation + "\\Solnovan", MyTreeView);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {         
            
        }

        private void btn_Exit_Click(object sender, RoutedEventArgs e)
        {
            Evn_Exit.Invoke();
        }

        private void btn_Back_Click(object sender, RoutedEventArgs e)
        {
            Evn_Back.Invoke();
        }

        private void FileTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedItem is null when the selection is cleared, and in that case the handler
            // does nothing.
            TreeViewItem item = MyTreeView.SelectedItem as TreeViewItem;                                                 

            if (item != null)
            {                
                Console.WriteLine($"Selected: {item.Tag}");
                // Any exception from reading the path or navigating is swallowed, and the
                // selection change then has no further effect.
                try
                {                   
                    // Tag holds the full path set in CreateTreeViewItem. Folder nodes normally
                    // have no extension, but a folder named, for example, "v1.2" yields ".2" and
                    // takes the navigate branch, where the Navigating filter decides.
                    string fileExtension = System.IO.Path.GetExtension(item.Tag.ToString()).ToLower();

                    if (string.IsNullOrEmpty(fileExtension))
                    {
                        // Handle case when item is a folder
                        pdfWebViewer.Navigate(null as Uri); // Clear the web browser content
                    }
                    else
                    {                     
                        // The string overload turns the path into a Uri, and the navigation still
                        // passes through pdfWebViewer_Navigating before anything loads.
                        pdfWebViewer.Navigate(item.Tag.ToString()); // Navigate to the selected file
                    }
                }
                catch (Exception)
                {
                   
                }
            }
        }

        private void mnu_Copy_Click(object sender, RoutedEventArgs e)
        {

        }

        private void mnu_Expand_Click(object sender, RoutedEventArgs e)
        {
            ExpandAll(MyTreeView);
        }
       
        private void mnu_Collapse_Click(object sender, RoutedEventArgs e)
        {
            CollapseAll(MyTreeView);
        }

        private void pdfWebViewer_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // List of allowed file extensions            
            string[] allowedExtensions = { ".zip", ".pdf" };

            // Get the file extension from the URI
            string uri = e.Uri?.AbsoluteUri;
            // A navigation with no Uri is let through unchecked.
            if (uri != null)
            {
                string fileExtension = System.IO.Path.GetExtension(uri).ToLower();

                // Check if the file extension is allowed
                if (Array.IndexOf(allowedExtensions, fileExtension) == -1)
                {
                    // Block the navigation and show an error message
                    MessageBox.Show("The file type '" + fileExtension + "' is not allowed.", "Navigation Blocked", MessageBoxButton.OK, MessageBoxImage.Warning);
                    // MessageBox.Show blocks until the message is dismissed, so the navigation is
                    // cancelled only after that.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Adds a single root node for the folder itself; when the folder is missing, the tree is
        /// left as it was.
        /// </summary>
        private void LoadFolderStructure(string folderPath, TreeView treeView)
        {
            if (Directory.Exists(folderPath)) 
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(folderPath);

                TreeViewItem rootItem = CreateTreeViewItem(directoryInfo);
                treeView.Items.Add(rootItem);
            }
        }

        /// <summary>
        /// Builds the node for one folder depth-first: first all subfolders recursively, then that
        /// folder's files. Folders are added even when they contain no PDF files. Exceptions from
        /// GetDirectories or GetFiles, such as access denied, are not caught here and reach the
        /// constructor.
        /// </summary>
        private TreeViewItem CreateTreeViewItem(DirectoryInfo directoryInfo)
        {
            TreeViewItem item = new TreeViewItem
            {                
                Header = directoryInfo.Name,
                Tag = directoryInfo.FullName
            };                        

            string[] excludeFolders = { "Advanced", "AppInstall" };   

            // Add subdirectories as child items
            foreach (DirectoryInfo subdirectoryInfo in directoryInfo.GetDirectories())
            {                
                // A subdirectory whose string form equals one of the excluded names is left out,
                // and nothing below it is scanned.
                if (Array.IndexOf(excludeFolders, subdirectoryInfo.ToString()) != -1)
                {                                                                
                }
                else
                {
                    item.Items.Add(CreateTreeViewItem(subdirectoryInfo));
                }
            }

            // Add file items as child items
            foreach (FileInfo fileInfo in directoryInfo.GetFiles())
            {                
                string fullpath = fileInfo.FullName;
                string fileExtension = System.IO.Path.GetExtension(fullpath);

                string[] allowedExtensions = { ".pdf" };
                // The match is exact and case-sensitive, so "Guide.pdf" is listed but "Guide.PDF"
                // is not.
                if (Array.IndexOf(allowedExtensions, fileExtension) < 0)
                {
                    continue;
                }

                // File nodes carry the full path in Tag just like folder nodes, which the
                // selection handler relies on. Only file nodes get the hand cursor.
                TreeViewItem fileItem = new TreeViewItem
                {
                    Header = fileInfo.Name,
                    Tag = fileInfo.FullName,
                    Cursor = System.Windows.Input.Cursors.Hand
                };

                item.Items.Add(fileItem);
            }

            return item;
        }


        /// <summary>
        /// Walks only containers that already exist: ContainerFromItem returns null for an item
        /// whose container has not been generated, and that item and its children are skipped.
        /// </summary>
        public void ExpandAll(TreeView treeView)
        {
            foreach (var item in treeView.Items)
            {
                TreeViewItem treeViewItem = treeView.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (treeViewItem != null)
                {
                    ExpandAllNodes(treeViewItem);
                }
            }
        }

        private void ExpandAllNodes(TreeViewItem treeViewItem)
        {
            // A local IsExpanded value takes precedence over the IsExpanded setter in the style
            // applied in MyTreeView_Loaded.
            treeViewItem.IsExpanded = true;

            if (treeViewItem.HasItems)
            {
                foreach (var childItem in treeViewItem.Items)
                {
                    // Children of a node that was only just expanded may have no generated
                    // container yet in this same pass, in which case the recursion stops at that
                    // child.
                    TreeViewItem childTreeViewItem = treeViewItem.ItemContainerGenerator.ContainerFromItem(childItem) as TreeViewItem;
                    if (childTreeViewItem != null)
                    {
                        ExpandAllNodes(childTreeViewItem);
                    }
                }
            }
        }

        // Method to collapse all nodes
        public static void CollapseAll(TreeView treeView)
        {
            foreach (object item in treeView.Items)
            {
                TreeViewItem treeViewItem = treeView.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                if (treeViewItem != null)
                {
                    CollapseTreeViewItem(treeViewItem);
                }
            }
        }

        /// <summary>
        /// Mirrors ExpandAllNodes but sets IsExpanded to false; children without a generated
        /// container are skipped the same way.
        /// </summary>
        private static void CollapseTreeViewItem(TreeViewItem item)
        {            
            item.IsExpanded = false;

            foreach (object childItem in item.Items)
            {
                TreeViewItem childTreeViewItem = item.ItemContainerGenerator.ContainerFromItem(childItem) as TreeViewItem;

                if (childTreeViewItem != null)
                {
                    CollapseTreeViewItem(childTreeViewItem);
                }
            }
        }






        /// <summary>
        /// Builds a node whose header is an icon and a label instead of plain text. The header
        /// argument goes into Tag, and text is what is displayed. The pack URI loads PDF2.png from
        /// the application's Resources, shown at 16 by 16.
        /// </summary>
        private TreeViewItem GetTreeView(string header, string text)
        {
            TreeViewItem item = new TreeViewItem();
            item.Tag = header;
            item.IsExpanded = false;

            StackPanel stack = new StackPanel();
            stack.Orientation = Orientation.Horizontal;

            Image image = new Image();
            image.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PDF2.png"));
            image.Width = 16;
            image.Height = 16;

            Label lbl = new Label();
            lbl.Content = text;

            stack.Children.Add(image);
            stack.Children.Add(lbl);
            item.Header = stack;
            return item;
        }

        /// <summary>
        /// Replaces the tree's ItemContainerStyle when it loads: items get a YellowGreen
        /// background, white text and are expanded by default, and the IsSelected trigger turns the
        /// selected item DeepPink. Because IsExpanded is set only through a style setter, the local
        /// values written by ExpandAll and CollapseAll override it.
        /// </summary>
        private void MyTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            Style MyStyleItemTree = new Style(typeof(TreeViewItem));
            MyStyleItemTree.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.YellowGreen));
            MyStyleItemTree.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, true));
            MyStyleItemTree.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.White));
            Trigger MyTriggerItem = new Trigger();
            MyTriggerItem.Property = TreeViewItem.IsSelectedProperty;
            MyTriggerItem.Value = true;
            MyTriggerItem.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.DeepPink));
            MyTriggerItem.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.White));
            MyStyleItemTree.Triggers.Add(MyTriggerItem);           
            MyTreeView.ItemContainerStyle = MyStyleItemTree;
        }

       
    }
}
