/*
 * Builds the level-select pages at startup and drives paging between them. Awake creates one page
 * per eight levels, widens the parent to fit them and picks the opening page. Start then attaches
 * a PageView, jumps to that page and keeps the left and right arrows in step with page changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectController : MonoBehaviour
{
    public const int levelsCountInPage = 8;
    public LevelPage levelPageItemPrefab;
    public GameObject pageView;
    public Transform levelPageParent;

    public GameObject left;
    public GameObject right;

    List<int> unlockedLevels;
    PageView page;
    int pageIndex, pageCount;


    void Awake()
    {
        int count = OneLevelMode.getLevelCount();
        // Rounds up: 17 levels give (17+7)/8 = 3 pages.
        pageCount = (count + levelsCountInPage - 1) / levelsCountInPage;
        float width = 0;
        for (int i = 0; i < pageCount; i++)
        {
            LevelPage page = Instantiate<LevelPage>(levelPageItemPrefab);
            page.pageIndex = i;
            page.transform.SetParent(levelPageParent);
            page.transform.localScale = Vector3.one;
            Vector3 p = page.transform.localPosition;
            p.z = 0;
            page.transform.localPosition = p;

            // The summed page widths set the parent's width below, so every page sits within it.
            width += (page.transform as RectTransform).sizeDelta.x;
        }
        Vector2 size = (levelPageParent as RectTransform).sizeDelta;
        size.x = width;
        (levelPageParent as RectTransform).sizeDelta = size;
        // Opens on the page holding the level after the last unlocked one: unlocked 7 gives
        // (7+1)/8 = page 1. With the last level unlocked, it stays on the last page.
        pageIndex = System.Math.Min((OneLevelMode.getUnlockedLevel()+1) / levelsCountInPage, pageCount - 1);

    }
    void Start()
    {
        page = pageView.AddComponent<PageView>();
        page.OnPageChanged += onPageChanged;
        page.pageTo(pageIndex);
        // Calls the handler directly so the arrows match the opening page.
        onPageChanged(pageIndex);
    }
    public void nextPage()
    {
        page.smoothPageTo(page.currentPageIndex + 1);
    }
    public void prePage()
    {
        page.smoothPageTo(page.currentPageIndex - 1);
    }
    void onPageChanged(int index)
    {
        // The left arrow hides on the first page and the right arrow on the last.
        left.SetActive(index != 0);
        right.SetActive(index != pageCount - 1);
    }

    public void back()
    {
        SoundManager.instance.playClick();
        SceneManager.LoadScene("Start");
    }
}
