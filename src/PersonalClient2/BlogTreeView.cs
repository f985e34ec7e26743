/*
 * Shows each loaded blog as a top-level tree node with Articles, Deleted Articles and Drops
 * children, and gives each drop node Scripts and Templates children, keeping these nodes in step
 * with the BlogCollection. A node's Tag is its object's Id followed by a kind suffix such as
 * "__BLOG" or "__DROP". The Is...Node tests read that suffix, and the ...FromNode methods strip it
 * and walk up through Parent to find the blog or drop behind a node. Changes to the collection, to
 * the primary blog or to a blog's drop list call UpdateTree, which matches blog nodes by position
 * and then hands the lower levels to CheckBlogDropsNode and CheckBlogDropNode. Blog and drop
 * renames are written into node text in place, and blog renames are passed on through
 * BlogNameChanged.
 */
namespace Galvirel.Applications.PowerBlog.PersonalClient2 {
  /// <summary>
  /// Summary description for TreeView.
  /// </summary>
  public class BlogTreeView : System.Windows.Forms.TreeView {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// The collection this tree mirrors. The constructor subscribes to its events, so blogs added,
    /// removed or made primary through it reach UpdateTree.
    /// </summary>
    private Galvirel.Applications.PowerBlog.BlogObjects.Collections.BlogCollection clnLoadedBlogs = new Galvirel.Applications.PowerBlog.BlogObjects.Collections.BlogCollection();

    /// <summary>
    /// Maps a drop's runtime Type to the ImageList index of its 16-pixel icon. An icon is added to
    /// the ImageList only for the first drop of each type, and every later drop of that type reuses
    /// that index.
    /// </summary>
    System.Collections.Hashtable TypedIcons16 = new System.Collections.Hashtable();


    public BlogTreeView() {
      InitializeComponent();
      // Both handlers only call UpdateTree. The whole tree is checked again, not just the node
      // that changed.
      LoadedBlogs.CollectionChanged += new System.EventHandler(OpenBlogs_CollectionChanged);
      LoadedBlogs.PrimaryBlogChanged += new System.EventHandler(LoadedBlogs_PrimaryBlogChanged);
    }

		#region TreeUpdated Event
		/// <summary>
		/// Adds and Removes Event Handler for  BlogTreeUpdateEventHandler
		/// </summary>
		private System.EventHandler m_BlogTreeUpdateHandler;
		/// <summary>
		/// Raised near the end of UpdateTree, once blog and drop nodes are reconciled and new blog
		/// nodes are expanded, but before node text is reset. The Synchronized accessors lock on
		/// this instance while handlers are combined or removed.
		/// </summary>
		public event System.EventHandler TreeUpdated {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {
				m_BlogTreeUpdateHandler = (System.EventHandler)System.Delegate.Combine(m_BlogTreeUpdateHandler, value);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {
				m_BlogTreeUpdateHandler = (System.EventHandler)System.Delegate.Remove(m_BlogTreeUpdateHandler, value);
			}
		}
		#endregion

    #region BlogNameChange
    private Galvirel.Applications.PowerBlog.BlogObjects.BasicBlogEventHandler m_BlogNameChanged = null;
    /// <summary>
    /// Raised by Blog_SettingChanged after the blog's node text has already been set to the new
    /// name.
    /// </summary>
    public event Galvirel.Applications.PowerBlog.BlogObjects.BasicBlogEventHandler BlogNameChanged {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add {
        m_BlogNameChanged = (Galvirel.Applications.PowerBlog.BlogObjects.BasicBlogEventHandler)System.Delegate.Combine(m_BlogNameChanged, value);
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove {
        m_BlogNameChanged = (Galvirel.Applications.PowerBlog.BlogObjects.BasicBlogEventHandler)System.Delegate.Remove(m_BlogNameChanged, value);
      }
    }

    #endregion

    private void OpenBlogs_CollectionChanged(object sender, System.EventArgs e) {
      UpdateTree();
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    }
    #endregion



    /// <summary>
    /// Returns the same collection instance every time, so callers who add to it or remove from it
    /// directly still reach UpdateTree through the constructor's handlers.
    /// </summary>
    public Galvirel.Applications.PowerBlog.BlogObjects.Collections.BlogCollection LoadedBlogs {
      get {
        return clnLoadedBlogs;
      }
    }

    /// <summary>
    /// A blog counts as already loaded when both Id and SourceFile match. In that case the loaded
    /// instance is returned and the argument is ignored, so callers should keep the return value.
    /// SettingChanged is wired only for a newly added blog. If an exception occurs, it is shown to
    /// the user and the argument is returned whether or not it was added.
    /// </summary>
    public Galvirel.Applications.PowerBlog.BlogObjects.Blog AddBlog(Galvirel.Applications.PowerBlog.BlogObjects.Blog blog) {
      try {
        for (int i = 0; i < LoadedBlogs.Count; i++) {
          if (LoadedBlogs[i].Id == blog.Id && LoadedBlogs[i].SourceFile == blog.SourceFile) {
            return LoadedBlogs[i];
          }
        }
        // Any CollectionChanged that the collection raises for this add reaches UpdateTree through
        // the constructor's handler.
        LoadedBlogs.Add(blog);
        blog.SettingChanged += new StringModifiedEventHandler(Blog_SettingChanged);
      } catch (System.Exception exc) {
        App.ShowErrorMessage(exc);
      }
      return blog;
    }

    /// <summary>
    /// Opens a blog from a file and adds it to the blog list, unless the same blog is already loaded.
    /// </summary>
    /// <param name="blogFile"></param>
    /// <returns></returns>
    public Galvirel.Applications.PowerBlog.BlogObjects.Blog LoadBlog(string blogFile) {
      // If the Blog constructor throws, blog stays null, so the error is shown and null is
      // returned. If a blog with the same Id and SourceFile is already loaded, the new instance is
      // discarded and the loaded one is returned.
      Galvirel.Applications.PowerBlog.BlogObjects.Blog blog = null;
      try {
        blog = new Galvirel.Applications.PowerBlog.BlogObjects.Blog(blogFile);
        for (int i = 0; i < LoadedBlogs.Count; i++) {
          if (LoadedBlogs[i].Id == blog.Id && LoadedBlogs[i].SourceFile == blog.SourceFile) {
            return LoadedBlogs[i];
          }
        }
        LoadedBlogs.Add(blog);
        blog.SettingChanged += new StringModifiedEventHandler(Blog_SettingChanged);
      } catch (System.Exception exc) {
        App.ShowErrorMessage(exc);
      }
      return blog;
    }







    /// <summary>
    /// Forwards to the collection. The tree is re-bolded through LoadedBlogs_PrimaryBlogChanged,
    /// not in this setter.
    /// </summary>
    public Galvirel.Applications.PowerBlog.BlogObjects.Blog PrimaryBlog {
      get {
        return LoadedBlogs.PrimaryBlog;
      }
      set {
        LoadedBlogs.PrimaryBlog = value;
      }
    }


    #region UI Views

    /// <summary>
    /// Matches top-level nodes to LoadedBlogs by index. A missing node is appended. A node whose
    /// tag does not match the blog at that index gets a fresh node inserted in front of it, pushing
    /// it down. Extra nodes at the end are then trimmed. For example, blogs [A, C] against nodes
    /// [A, B, C]: index 1 inserts C, giving [A, C, B, C], and the trim leaves [A, C].
    /// </summary>
    public void UpdateTree() {
      // Collects only the blog nodes created in this pass. They are expanded after the tree is
      // complete, so existing nodes keep their expanded or collapsed state.
      System.Collections.ArrayList expandOnUpdateNodes = new System.Collections.ArrayList();

      for (int i = 0; i < LoadedBlogs.Count; ++i) {
        Galvirel.Applications.PowerBlog.BlogObjects.Blog b = LoadedBlogs[i];

        if (Nodes.Count <= i) {
          System.Windows.Forms.TreeNode n = CreateBlogNode(b);
          Nodes.Insert(i, n);
          expandOnUpdateNodes.Add(n);
        }
        // This runs right after the append above as well. A node just created carries the matching
        // tag, so it is not inserted a second time.
        if (Nodes[i].Tag.ToString() != b.Id + "__BLOG") {
          // potential show-stopper
          System.Windows.Forms.TreeNode n = CreateBlogNode(b);
          Nodes.Insert(i, n);
          expandOnUpdateNodes.Add(n);
        }

      }


      // Removes nodes for blogs that are gone. It relies on the insertions above having pushed
      // those nodes past index LoadedBlogs.Count - 1.
      while (Nodes.Count > LoadedBlogs.Count) {
        Nodes.RemoveAt(Nodes.Count - 1);
      }

      // update tags that may not be set properly
      for (int i = 0; i < Nodes.Count; i++) {
        // Bold marks the primary blog. The font is replaced only when its boldness is wrong, so
        // unchanged nodes keep their Font objects.
        if (IsBlogNode(Nodes[i])) {
          Galvirel.Applications.PowerBlog.BlogObjects.Blog b = BlogFromNode(Nodes[i]);

          // check the BOLD blog node stuff
          if (b == PrimaryBlog && !Nodes[i].NodeFont.Bold) {
            Nodes[i].NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
          } else if (b != PrimaryBlog && Nodes[i].NodeFont.Bold) {
            Nodes[i].NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
          }

          // check drop tree
          CheckBlogDropsNode(Nodes[i]);
        }
      }


      // New nodes are expanded only after every subtree has been built.
      for (int i = 0; i < expandOnUpdateNodes.Count; i++) {
        ((System.Windows.Forms.TreeNode)expandOnUpdateNodes[i]).Expand();
      }

      if (null != m_BlogTreeUpdateHandler) {
        m_BlogTreeUpdateHandler(this, new System.EventArgs());
      }

      // Sets each top-level node's text to the blog name with its " [file]" suffix. A node whose
      // blog can't be resolved makes b null here.
      for (int i = 0; i < this.Nodes.Count; i++) {
        BlogObjects.Blog b = BlogFromNode(this.Nodes[i]);
        ResetBlogNodeText(this.Nodes[i], b, b.Name);
      }
    }



    /// <summary>
    /// True for either the Articles node or the Deleted Articles node of a blog.
    /// </summary>
    public bool IsArticlesTypeNode(System.Windows.Forms.TreeNode node) {
      return IsArticlesNode(node) || IsDeletedArticlesNode(node);
    }

    /// <summary>
    /// Substring throws for a tag shorter than ten characters. The catch leaves endStr empty, so
    /// such a node counts as not an Articles node. A "__DELETEDARTICLES" tag ends in "EDARTICLES",
    /// so it never matches here.
    /// </summary>
    public bool IsArticlesNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else {

        string tagStr = node.Tag.ToString();
        string endStr = "";

        try {
          endStr = tagStr.Substring(tagStr.Length - 10);
        } catch {
        }
        if (endStr == "__ARTICLES") {
          return true;
        } else {
          return false;
        }
      }
    }


    /// <summary>
    /// Tags shorter than seventeen characters fall into the empty catch and yield false.
    /// </summary>
    public bool IsDeletedArticlesNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else {

        string tagStr = node.Tag.ToString();
        string endStr = "";

        try {
          endStr = tagStr.Substring(tagStr.Length - 17);
        } catch {
        }
        if (endStr == "__DELETEDARTICLES") {
          return true;
        } else {
          return false;
        }
      }
    }


    /// <summary>
    /// Tags shorter than six characters yield false. Plural tags cannot match singular tests: for
    /// "x__DROPS" the last six characters are "_DROPS", not "__DROP", and the same holds for the
    /// Templates and Scripts pairs.
    /// </summary>
    public bool IsBlogNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else {

        string tagStr = node.Tag.ToString();
        string endStr = "";

        try {
          endStr = tagStr.Substring(tagStr.Length - 6);
        } catch {
        }
        if (endStr == "__BLOG") {
          return true;
        } else {
          return false;
        }
      }
    }




    /// <summary>
    /// Unlike IsBlogNode, these suffix tests have no try. A tag shorter than the suffix makes
    /// Substring throw ArgumentOutOfRangeException to the caller. The ...FromNode lookups catch it
    /// and return null.
    /// </summary>
    public bool IsDropsNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else if (node.Tag.ToString().Substring(node.Tag.ToString().Length - 7) == "__DROPS") {
        return true;
      } else {
        return false;
      }
    }
    public bool IsDropNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else if (node.Tag.ToString().Substring(node.Tag.ToString().Length - 6) == "__DROP") {
        return true;
      } else {
        return false;
      }
    }
    public bool IsTemplatesNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else if (node.Tag.ToString().Substring(node.Tag.ToString().Length - 11) == "__TEMPLATES") {
        return true;
      } else {
        return false;
      }
    }
    public bool IsTemplateNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else if (node.Tag.ToString().Substring(node.Tag.ToString().Length - 10) == "__TEMPLATE") {
        return true;
      } else {
        return false;
      }
    }
    /// <summary>
    /// A Templates node counts only when its parent is a drop node. A null parent makes IsDropNode
    /// return false.
    /// </summary>
    public bool IsDropTemplatesNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else if (IsTemplatesNode(node) && IsDropNode(node.Parent)) {
        return true;
      } else {
        return false;
      }
    }
    /// <summary>
    /// Needs the full chain: template node, under a Templates node, under a drop node.
    /// </summary>
    public bool IsDropTemplateNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else if (IsTemplateNode(node) && IsDropTemplatesNode(node.Parent)) {
        return true;
      } else {
        return false;
      }
    }
    public bool IsScriptsNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else if (node.Tag.ToString().Substring(node.Tag.ToString().Length - 9) == "__SCRIPTS") {
        return true;
      } else {
        return false;
      }
    }
    public bool IsScriptNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else if (node.Tag.ToString().Substring(node.Tag.ToString().Length - 8) == "__SCRIPT") {
        return true;
      } else {
        return false;
      }
    }
    public bool IsDropScriptsNode(System.Windows.Forms.TreeNode node) {
      if (node == null) {
        return false;
      } else if (IsScriptsNode(node) && IsDropNode(node.Parent)) {
        return true;
      } else {
        return false;
      }
    }
    /// <summary>
    /// Has no null test of its own. IsScriptNode returns false for null, and &amp;&amp; then skips
    /// the parent test.
    /// </summary>
    public bool IsDropScriptNode(System.Windows.Forms.TreeNode node) {
      if (IsScriptNode(node) && IsDropScriptsNode(node.Parent))
        return true;
      else return false;
    }

    /// <summary>
    /// Returns false only when no blog can be resolved for the node. Otherwise it makes sure a
    /// Drops child exists and matches its children to b.Drops by index, in the same way UpdateTree
    /// does for blogs. Each drop node is then checked with CheckBlogDropNode.
    /// </summary>
    public bool CheckBlogDropsNode(System.Windows.Forms.TreeNode blogNode) {
      System.Collections.ArrayList expandOnUpdateNodes = new System.Collections.ArrayList();

      Galvirel.Applications.PowerBlog.BlogObjects.Blog b = BlogFromNode(blogNode);
      if (b == null)
        return false;


      // Drops are already stored in the nodes.  We can get the info we need from the DropID in the node tag.


      // Scan blog node for __DROPS node
      System.Windows.Forms.TreeNode blogDropsNode = null;
      for (int i = 0; i < blogNode.Nodes.Count; i++) {
        System.Windows.Forms.TreeNode blogsDropsChild = blogNode.Nodes[i];
        // The length test keeps Substring from throwing on short tags, such as those of Articles
        // nodes with a short Id.
        if (blogsDropsChild.Tag.ToString().Length >= 7 && blogsDropsChild.Tag.ToString().Substring(blogsDropsChild.Tag.ToString().Length - 7) == "__DROPS") {
          blogDropsNode = blogsDropsChild;
          break;
        }
      }
      // if there is no __DROPS node then create one
      if (blogDropsNode == null) {
        // CreateDropsNode already fills in a node for every current drop, so the loop below finds
        // each index matching.
        blogDropsNode = CreateDropsNode(b);
        blogNode.Nodes.Add(blogDropsNode);
      }

      // Check actual blog drops against node drops
      for (int i = 0; i < b.Drops.Count; i++) {
        Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop d = b.Drops[i];

        if (blogDropsNode.Nodes.Count <= i) {
          System.Windows.Forms.TreeNode n = CreateDropNode(d);
          blogDropsNode.Nodes.Insert(i, n);
          expandOnUpdateNodes.Add(n);
        }
        if (blogDropsNode.Nodes[i].Tag.ToString() != d.Id + "__DROP") {
          // potential show-stopper
          System.Windows.Forms.TreeNode n = CreateDropNode(d);
          blogDropsNode.Nodes.Insert(i, n);
        }
        // A drop node whose drop cannot be resolved is removed. Because of i--, the same index is
        // visited again with the same drop d, and the node now at that index, or a new one built
        // from d, is checked.
        if (!CheckBlogDropNode(blogDropsNode.Nodes[i])) {
          // BlogDrop must be invalid, if CheckBlogDropNode returns false
          blogDropsNode.Nodes.RemoveAt(i);
          i--;
        }
      }

      // Remove node drops that a node contains
      while (blogDropsNode.Nodes.Count > b.Drops.Count) {
        blogDropsNode.Nodes.RemoveAt(blogDropsNode.Nodes.Count - 1);
      }

      return true;
    }

    /// <summary>
    /// Returns false when the node's drop cannot be resolved, and the caller then removes the node.
    /// Otherwise it refreshes the node text from drop.Name. It then finds or creates the Templates
    /// and Scripts children and matches each child list to drop.Templates and drop.Scripts by index
    /// and tag, trimming any extras.
    /// </summary>
    public bool CheckBlogDropNode(System.Windows.Forms.TreeNode dropNode) {
      bool expandOnUpdateTemplates = false;
      bool expandOnUpdateScripts = false;

      Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop drop = DropFromNode(dropNode);
      if (drop == null) {
        return false;
      }
      dropNode.Text = drop.Name;
      // Drop name changes reach the tree through Drop_SettingChanged, which updates the node's
      // text in place. It is taken off first, so a rebuild doesn't subscribe it again.
      drop.SettingChanged -= new StringModifiedEventHandler(Drop_SettingChanged);
      drop.SettingChanged += new StringModifiedEventHandler(Drop_SettingChanged);

      // CHECK TEMPLATES

      // Scan blog node for __TEMPLATES node
      System.Windows.Forms.TreeNode dropTemplatesNode = null;
      for (int i = 0; i < dropNode.Nodes.Count; i++) {
        System.Windows.Forms.TreeNode dropsChild = dropNode.Nodes[i];
        // The length test keeps Substring from throwing on tags shorter than the suffix.
        if (dropsChild.Tag.ToString().Length >= 11 && dropsChild.Tag.ToString().Substring(dropsChild.Tag.ToString().Length - 11) == "__TEMPLATES") {
          dropTemplatesNode = dropsChild;
          break;
        }
      }
      // if there is no __TEMPLATES node then create one
      if (dropTemplatesNode == null) {
        // A Templates node created here is appended after the existing children. CreateDropNode
        // itself adds Scripts first, then Templates.
        dropTemplatesNode = CreateDropTemplatesNode(drop);
        dropNode.Nodes.Add(dropTemplatesNode);
      }

      // Check actual drop Templates against node Templates
      for (int j = 0; j < drop.Templates.Count; j++) {
        Galvirel.Applications.PowerBlog.BlogObjects.Template t = drop.Templates[j];

        if (dropTemplatesNode.Nodes.Count <= j) {
          // The node is inserted at j, and the tag test below then sees the match, so no second
          // node is added.
          dropTemplatesNode.Nodes.Insert(j, CreateDropTemplateNode(t));
        }
        if (dropTemplatesNode.Nodes[j].Tag.ToString() != t.Id + "__TEMPLATE") {
          // potential show-stopper
          System.Windows.Forms.TreeNode n = CreateDropTemplateNode(t);
          dropTemplatesNode.Nodes.Insert(j, n);
        }
      }

      // Remove node Templates that a node contains
      while (dropTemplatesNode.Nodes.Count > drop.Templates.Count) {
        dropTemplatesNode.Nodes.RemoveAt(dropTemplatesNode.Nodes.Count - 1);
      }


      // CHECK SCRIPTS

      // Scan blog node for __SCRIPTS node
      System.Windows.Forms.TreeNode dropScriptsNode = null;
      for (int i = 0; i < dropNode.Nodes.Count; i++) {
        System.Windows.Forms.TreeNode dropsChild = dropNode.Nodes[i];
        // The same search as for Templates, using the nine-character "__SCRIPTS" suffix.
        if (dropsChild.Tag.ToString().Length >= 9 && dropsChild.Tag.ToString().Substring(dropsChild.Tag.ToString().Length - 9) == "__SCRIPTS") {
          dropScriptsNode = dropsChild;
          break;
        }
      }
      // if there is no __SCRIPTS node then create one
      if (dropScriptsNode == null) {
        dropScriptsNode = CreateDropScriptsNode(drop);
        dropNode.Nodes.Add(dropScriptsNode);
      }

      // Check actual drop Scripts against node Scripts
      for (int k = 0; k < drop.Scripts.Count; k++) {
        Galvirel.Applications.PowerBlog.BlogObjects.Script scr = drop.Scripts[k];

        if (dropScriptsNode.Nodes.Count <= k) {
          dropScriptsNode.Nodes.Insert(k, CreateScriptNode(scr));
        }
        // A mismatched node is pushed down, and the trim below removes whatever ends up past
        // drop.Scripts.Count.
        if (dropScriptsNode.Nodes[k].Tag.ToString() != scr.Id + "__SCRIPT") {
          // potential show-stopper
          System.Windows.Forms.TreeNode n = CreateScriptNode(scr);
          dropScriptsNode.Nodes.Insert(k, n);
        }
      }

      // Remove node Scripts that a node contains
      while (dropScriptsNode.Nodes.Count > drop.Scripts.Count) {
        dropScriptsNode.Nodes.RemoveAt(dropScriptsNode.Nodes.Count - 1);
      }


      if (expandOnUpdateTemplates) {
        dropTemplatesNode.EnsureVisible();
        dropTemplatesNode.Expand();
      }
      if (expandOnUpdateScripts) {
        dropScriptsNode.EnsureVisible();
        dropScriptsNode.Expand();
      }




      return true;
    }

    /// <summary>
    /// Builds a blog's full subtree: the blog node, then Articles, Deleted Articles and a filled
    /// Drops node, in that order. The Articles and Deleted Articles nodes get no children here. The
    /// numbers passed to TreeNode are image and selected-image indices into the tree's ImageList.
    /// </summary>
    private System.Windows.Forms.TreeNode CreateBlogNode(Galvirel.Applications.PowerBlog.BlogObjects.Blog blog) {
      System.Windows.Forms.TreeNode blogNode = new System.Windows.Forms.TreeNode(blog.Name, MainForm.ICON_BLOG_CLOSED, MainForm.ICON_BLOG_OPEN);

      if (blog == this.LoadedBlogs.PrimaryBlog) {
        blogNode.NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
      } else {
        blogNode.NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
      }
      // The tag is what UpdateTree, SelectBlogNode and BlogFromNode match on. BlogFromNode strips
      // the six-character suffix to look the blog up by Id.
      blogNode.Tag = blog.Id + "__BLOG";

      // Replaces the plain name passed to the constructor with the name plus the file suffix, when
      // the source file exists.
      ResetBlogNodeText(blogNode, blog, blog.Name);

      // Create Articles node
      System.Windows.Forms.TreeNode blogArticlesNode = new System.Windows.Forms.TreeNode("Articles", 26, 26);
      blogArticlesNode.Tag = blog.Id + "__ARTICLES";
      blogArticlesNode.NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
      blogNode.Nodes.Add(blogArticlesNode);

      // Create Deleted Articles node
      System.Windows.Forms.TreeNode blogDeleteArticlesNode = new System.Windows.Forms.TreeNode("Deleted Articles", 63, 63);
      blogDeleteArticlesNode.Tag = blog.Id + "__DELETEDARTICLES";
      blogDeleteArticlesNode.NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
      blogNode.Nodes.Add(blogDeleteArticlesNode);

      blogNode.Nodes.Add(CreateDropsNode(blog));

      return blogNode;
    }
    /// <summary>
    /// Selects a blog node
    /// </summary>
    /// <param name="blog"></param>
    public void SelectBlogNode(Galvirel.Applications.PowerBlog.BlogObjects.Blog blog) {
      // Searches top-level nodes only and stops at the first tag match. If no node matches, the
      // selection is left unchanged.
      for (int i = 0; i < Nodes.Count; i++) {
        if (Nodes[i].Tag.ToString() == blog.Id + "__BLOG") {
          SelectedNode = Nodes[i];
          break;
        }
      }
    }
    /// <summary>
    /// Appends the file name after the last separator when the source file exists. For example,
    /// "C:\b\my.blog" named "News" shows "News [my.blog]". An empty SourceFile or a missing file
    /// shows the bare name.
    /// </summary>
    private void ResetBlogNodeText(System.Windows.Forms.TreeNode node, Galvirel.Applications.PowerBlog.BlogObjects.Blog blog, string blogName) {
      if (blog.SourceFile != "" && System.IO.File.Exists(blog.SourceFile)) {
        node.Text = blogName + " [" + MiscUtil.GetFileName(blog.SourceFile) + "]";
      } else {
        node.Text = blogName;
      }
    }
    /// <summary>
    /// Resets Blog Node Text from Blog, given name
    /// </summary>
    /// <param name="blog">Blog Objecvt</param>
    /// <param name="blogName">name of Blog</param>
    public void ResetBlogNodeText(Galvirel.Applications.PowerBlog.BlogObjects.Blog blog, string blogName) {
      // Finds the top-level node whose tag is blog.Id + "__BLOG" and returns silently if there is
      // none. The name is passed in separately, so a rename can show the new value.
      bool fBlogNodeFound = false;
      int i = 0;
      for (i = 0; i < Nodes.Count; i++) {
        if (Nodes[i].Tag.ToString() == blog.Id + "__BLOG") {
          fBlogNodeFound = true;
          break;
        }
      }
      if (!fBlogNodeFound) {
        return;
      }
      System.Windows.Forms.TreeNode blogNode = Nodes[i];
      ResetBlogNodeText(blogNode, blog, blogName);
    }


    /// <summary>
    /// Only the "Name" setting is handled. Other settings are ignored.
    /// </summary>
    private void Blog_SettingChanged(object sender, StringModifiedEventArgs e) {
      switch (e.Name) {
        case "Name":
          // e.NewValue is used for the text, so the node shows the new name even if the blog's
          // Name property is read elsewhere.
          ResetBlogNodeText((Galvirel.Applications.PowerBlog.BlogObjects.Blog)sender, e.NewValue);
          if (null != m_BlogNameChanged) {
            m_BlogNameChanged(this, new Galvirel.Applications.PowerBlog.BlogObjects.BasicBlogEventArgs((Galvirel.Applications.PowerBlog.BlogObjects.Blog)sender, "Name", e.NewValue));
          }

          break;
      }
    }

    /// <summary>
    /// Creates a Drops node already filled with one node per drop. It wires the drop list's
    /// DropListChanged to Drops_DropListChanged, which rebuilds the whole tree.
    /// </summary>
    private System.Windows.Forms.TreeNode CreateDropsNode(Galvirel.Applications.PowerBlog.BlogObjects.Blog blog) {
      System.Windows.Forms.TreeNode dropsNode = new System.Windows.Forms.TreeNode("Drops", 39, 39);
      dropsNode.NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
      dropsNode.Tag = blog.Id + "__DROPS";

      for (int i = 0; i < blog.Drops.Count; i++) {
        System.Windows.Forms.TreeNode dropNode = CreateDropNode(blog.Drops[i]);
        dropsNode.Nodes.Add(dropNode);
      }

      blog.Drops.DropListChanged += new System.EventHandler(Drops_DropListChanged);

      return dropsNode;
    }
    /// <summary>
    /// Picks the icon by the drop's runtime type. If the type is not in TypedIcons16, the drop's
    /// Icon16 is appended and its index recorded. For example, with 70 images the new icon gets
    /// index 70, and later drops of that type reuse 70. The node gets a Scripts child, then a
    /// Templates child.
    /// </summary>
    private System.Windows.Forms.TreeNode CreateDropNode(Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop drop) {
      int imageIndex = -1;
      // Hashtable returns null for a missing key, so null here means this drop type has no icon
      // recorded yet.
      if (TypedIcons16[drop.GetType()] == null) {
        // need to add and record an image to our image list
        lock (ImageList) {
          ImageList.Images.Add(drop.Icon16);
          imageIndex = ImageList.Images.Count - 1;
        }
        TypedIcons16.Add(drop.GetType(), imageIndex);
      } else {
        imageIndex = (int)TypedIcons16[drop.GetType()];
      }

      System.Windows.Forms.TreeNode dropNode = new System.Windows.Forms.TreeNode(drop.Name, imageIndex, imageIndex);
      dropNode.NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
      dropNode.Tag = drop.Id + "__DROP";
      dropNode.Nodes.Add(CreateDropScriptsNode(drop));
      dropNode.Nodes.Add(CreateDropTemplatesNode(drop));

      return dropNode;
    }
    private System.Windows.Forms.TreeNode CreateDropScriptsNode(Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop drop) {
      System.Windows.Forms.TreeNode dropScriptsNode = new System.Windows.Forms.TreeNode("Scripts", 56, 56);
      dropScriptsNode.NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
      dropScriptsNode.Tag = drop.Id + "__SCRIPTS";

      for (int i = 0; i < drop.Scripts.Count; i++) {
        Galvirel.Applications.PowerBlog.BlogObjects.Publishing.DropScript dropScr = drop.Scripts[i];
        System.Windows.Forms.TreeNode dropScrNode = CreateScriptNode(dropScr);

        dropScriptsNode.Nodes.Add(dropScrNode);
      }
      return dropScriptsNode;
    }
    private System.Windows.Forms.TreeNode CreateScriptNode(Galvirel.Applications.PowerBlog.BlogObjects.Script scr) {
      // The node text is the script's Id. The eight-character "__SCRIPT" suffix is stripped again
      // by ScriptFromNode.
      System.Windows.Forms.TreeNode scrNode = new System.Windows.Forms.TreeNode(scr.Id, 15, 15);
      scrNode.NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
      scrNode.Tag = scr.Id + "__SCRIPT";
      return scrNode;

    }

    private System.Windows.Forms.TreeNode CreateDropTemplatesNode(Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop drop) {
      System.Windows.Forms.TreeNode dropTemplatesNode = new System.Windows.Forms.TreeNode("Templates", 55, 55);
      dropTemplatesNode.NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
      dropTemplatesNode.Tag = drop.Id + "__TEMPLATES";

      for (int i = 0; i < drop.Templates.Count; i++) {
        Galvirel.Applications.PowerBlog.BlogObjects.Template dropTmpl = drop.Templates[i];
        System.Windows.Forms.TreeNode dropTmplNode = CreateDropTemplateNode(dropTmpl);

        dropTemplatesNode.Nodes.Add(dropTmplNode);
      }
      return dropTemplatesNode;
    }
    private System.Windows.Forms.TreeNode CreateDropTemplateNode(Galvirel.Applications.PowerBlog.BlogObjects.Template tmpl) {
      // The node text is the template's Id. TemplateFromNode strips the ten-character "__TEMPLATE"
      // suffix to look the template up.
      System.Windows.Forms.TreeNode tmplNode = new System.Windows.Forms.TreeNode(tmpl.Id, 60, 60);
      tmplNode.NodeFont = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
      tmplNode.Tag = tmpl.Id + "__TEMPLATE";
      return tmplNode;
    }


    /// <summary>
    /// Climbs up to 20 parents until it reaches a blog node. If the climb runs past the root, node
    /// becomes null, and the next node.Parent throws into the catch, which returns null. If a null
    /// node is passed in, node.Parent throws at once and null is returned.
    /// </summary>
    public Galvirel.Applications.PowerBlog.BlogObjects.Blog BlogFromNode(System.Windows.Forms.TreeNode node) {
      // try to get to a blog node
      int i;
      if (!IsBlogNode(node)) {
        try {
          for (i = 0; i < 20; i++) {
            node = node.Parent;
            if (IsBlogNode(node)) {
              break;
            }
          }
        } catch {
          // hardcoded fallback for 20 nodes up
          return null;
        }
      }
      // This is reached only when 20 steps up found no blog node. The tree built here is at most
      // four levels below a blog node.
      if (!IsBlogNode(node)) {
        System.Windows.Forms.MessageBox.Show("Ouch. BlogTreeBlog failed.", "Error");
        throw (new System.Exception("Node isn't a blog tree blog, couldn't nav up enough."));
      } else {
        string tagStr = node.Tag.ToString();
        try {
          // The Id is the tag minus its last six characters, "__BLOG". A lookup that throws
          // returns null.
          return (LoadedBlogs[tagStr.Substring(0, tagStr.Length - 6)]);
        } catch {
          return null;
        }
      }
    }

    /// <summary>
    /// Normalises the node to its drop node: template and script leaves go up two levels, and
    /// Templates or Scripts containers go up one. The drop is then looked up in its blog's Drops by
    /// the tag minus "__DROP". For example, "s1__SCRIPT" under "d1__SCRIPTS" under "d1__DROP" looks
    /// up "d1". Any exception gives null.
    /// </summary>
    public Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop DropFromNode(System.Windows.Forms.TreeNode dropNode) {
      try {
        // condition node
        if (IsDropTemplateNode(dropNode) || IsDropScriptNode(dropNode)) {
          dropNode = dropNode.Parent.Parent;
        }
        if (IsDropTemplatesNode(dropNode) || IsScriptsNode(dropNode)) {
          dropNode = dropNode.Parent;
        }
        if (IsDropNode(dropNode)) {
          Galvirel.Applications.PowerBlog.BlogObjects.Blog b = BlogFromNode(dropNode);
          return b.Drops[dropNode.Tag.ToString().Substring(0, dropNode.Tag.ToString().Length - 6)];
        }
      } catch {
      }
      return null;
    }

    /// <summary>
    /// Accepts a template leaf or a drop's Templates node and returns that drop's Templates list.
    /// Any other node, or a failure, gives null.
    /// </summary>
    public Galvirel.Applications.PowerBlog.BlogObjects.Collections.DropTemplateList TemplatesFromNode(System.Windows.Forms.TreeNode tmplNode) {
      try {
        // condition node
        if (IsDropTemplateNode(tmplNode)) {
          tmplNode = tmplNode.Parent;
        }
        if (IsDropTemplatesNode(tmplNode)) {
          Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop drop = DropFromNode(tmplNode);
          return drop.Templates;
        }
      } catch {
      }
      return null;
    }
    /// <summary>
    /// Only a template leaf under a drop's Templates node is accepted. Its tag minus "__TEMPLATE"
    /// is the key into the drop's Templates.
    /// </summary>
    public Galvirel.Applications.PowerBlog.BlogObjects.Template TemplateFromNode(System.Windows.Forms.TreeNode tmplNode) {
      try {
        if (IsDropTemplateNode(tmplNode)) {
          Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop drop = DropFromNode(tmplNode);
          string tmplName = tmplNode.Tag.ToString();
          tmplName = tmplName.Substring(0, tmplName.Length - 10);
          return drop.Templates[tmplName];
        }
      } catch {
      }
      return null;
    }
    /// <summary>
    /// Accepts a script leaf or a Scripts node and returns the owning drop's Scripts list. Other
    /// nodes, or any exception, give null.
    /// </summary>
    public Galvirel.Applications.PowerBlog.BlogObjects.Collections.DropScriptList DropScriptsFromNode(System.Windows.Forms.TreeNode scrNode) {
      try {
        // condition node
        if (IsDropScriptNode(scrNode)) {
          scrNode = scrNode.Parent;
        }
        if (IsScriptsNode(scrNode)) {
          Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop drop = DropFromNode(scrNode);
          return drop.Scripts;
        }
      } catch {
      }
      return null;

    }
    /// <summary>
    /// Only a script leaf under a drop's Scripts node is accepted. Its tag minus "__SCRIPT" is the
    /// key into the drop's Scripts.
    /// </summary>
    public Galvirel.Applications.PowerBlog.BlogObjects.Script ScriptFromNode(System.Windows.Forms.TreeNode scrNode) {
      try {
        if (IsDropScriptNode(scrNode)) {
          Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop drop = DropFromNode(scrNode);
          string scrName = scrNode.Tag.ToString();
          scrName = scrName.Substring(0, scrName.Length - 8);
          return drop.Scripts[scrName];
        }

      } catch {
      }
      return null;

    }

    /// <summary>
    /// Mono's tree toggles a node on a double-click before the DoubleClick event. The form's
    /// handler expands a collapsed drop or drop templates node itself and opens its window, so
    /// those nodes keep their state through the double-click.
    /// </summary>
    private bool inDoubleClick = false;
    protected override void WndProc(ref System.Windows.Forms.Message m) {
      // 0x0203 is WM_LBUTTONDBLCLK, the left-button double-click message. The flag is true only
      // while the base class handles that message, so only expands and collapses started by it are
      // cancelled.
      inDoubleClick = m.Msg == 0x0203;
      base.WndProc(ref m);
      inDoubleClick = false;
    }
    protected override void OnBeforeExpand(System.Windows.Forms.TreeViewCancelEventArgs e) {
      // Cancel is set before calling the base method, so BeforeExpand subscribers see this value
      // and can still change it.
      e.Cancel = inDoubleClick && (IsDropNode(e.Node) || IsDropTemplatesNode(e.Node));
      base.OnBeforeExpand(e);
    }
    protected override void OnBeforeCollapse(System.Windows.Forms.TreeViewCancelEventArgs e) {
      e.Cancel = inDoubleClick && (IsDropNode(e.Node) || IsDropTemplatesNode(e.Node));
      base.OnBeforeCollapse(e);
    }

    /// <summary>
    /// Any change to a blog's drop list rebuilds the whole tree through UpdateTree.
    /// </summary>
    private void Drops_DropListChanged(object sender, System.EventArgs e) {
      UpdateTree();
    }
    /// <summary>
    /// Only the "dropName" setting is handled. The node text is changed in place without rebuilding
    /// the tree, and the next CheckBlogDropNode sets it again from drop.Name.
    /// </summary>
    private void Drop_SettingChanged(object sender, StringModifiedEventArgs e) {
      Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop drop = (Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop)sender;
      switch (e.Name) {
        case "dropName":
          System.Windows.Forms.TreeNode dropNode = FindDropNode(drop);
          if (dropNode != null) {
            dropNode.Text = e.NewValue;
          }
          break;
      }
    }
    /// <summary>
    /// Searches by tag at three levels: the top-level node of drop.OwnerBlog, that node's Drops
    /// child, and then the child tagged drop.Id + "__DROP". It returns null when the drop node is
    /// not found.
    /// </summary>
    public System.Windows.Forms.TreeNode FindDropNode(Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop drop) {
      System.Windows.Forms.TreeNode findNode = null;
      // get blog node
      for (int i = 0; i < Nodes.Count; i++) {
        if (Nodes[i].Tag.ToString() == drop.OwnerBlog.Id + "__BLOG") {
          findNode = Nodes[i];
          break;
        }
      }

      //get drops node
      for (int i = 0; i < findNode.Nodes.Count; i++) {
        if (findNode.Nodes[i].Tag.ToString() == drop.OwnerBlog.Id + "__DROPS") {
          findNode = findNode.Nodes[i];
        }
      }

      // find drop node
      for (int i = 0; i < findNode.Nodes.Count; i++) {
        if (findNode.Nodes[i].Tag.ToString() == drop.Id + "__DROP") {
          return findNode.Nodes[i];
        }
      }

      // hrm, didn't find
      return null;
    }

    /// <summary>
    /// UpdateTree moves the bold font from the old primary blog node to the new one.
    /// </summary>
    private void LoadedBlogs_PrimaryBlogChanged(object sender, System.EventArgs e) {
      UpdateTree();
    }
    #endregion
  }  // end of treeview
}
