/*
 * Keeps the open article editors in one list, shared through App.EditorWindows, where an editor
 * can be found by its position or by its Id.
 */
using System.Collections;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// The open article editors, by position or by editor Id.
	/// </summary>
	public class EditorWindowList : CollectionBase
	{
		public ArticleEditor this[int index] { get { return (ArticleEditor)List[index]; } }

		public ArticleEditor this[string id]
		{
			get
			{
				// This is a linear search: the first editor whose Id matches wins, and no match
				// returns null rather than throwing.
				foreach (ArticleEditor editor in List)
					if (editor.Id == id)
						return editor;
				return null;
			}
		}

		public void Add(ArticleEditor editor)
		{
			List.Add(editor);
		}

		public void Remove(ArticleEditor editor)
		{
			List.Remove(editor);
		}
	}

	public static partial class App
	{
		private static EditorWindowList editorWindows = new EditorWindowList();

		public static EditorWindowList EditorWindows { get { return editorWindows; } }
	}
}
