// Stand-in for the UI Extensions HorizontalScrollSnap: its pages are the children of its content,
// and paging changes the current page.
using System.Linq;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public Transform content;
        public int StartingScreen;
        private int page = -1;

        public int CurrentPage
        {
            get
            {
                if (page < 0) page = StartingScreen;
                return page;
            }
        }

        public GameObject[] ChildObjects => Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).gameObject).ToArray();

        public void GoToScreen(int screenIndex, bool pagination = false)
        {
            if (screenIndex >= 0 && screenIndex < content.childCount) page = screenIndex;
        }

        public void ChangePage(int page) => GoToScreen(page);

        public void NextScreen() => GoToScreen(CurrentPage + 1);

        public void PreviousScreen() => GoToScreen(CurrentPage - 1);
    }
}
