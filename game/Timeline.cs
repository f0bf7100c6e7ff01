/*
 * Builds a scrolling timeline of issues under an NGUI table and coordinates downloads with
 * reading. Awake picks tablet or phone layout constants and resets the layout cursors. addItem and
 * addDescription then place new children by walking two vertical cursors downward, while the
 * table's reposition callback flattens x and resets the scroll view. Init subscribes to the
 * download manager's network events and to four dialog buttons, and OnDisable removes those
 * handlers and destroys every item and background child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Timeline : MonoBehaviour
{

    public float newItemVerticalStep = 760.0f;
    public float newDescriptionVerticalStep = 1120f;
    public float initItemOffset = -60f;
    public Transform items;
    public Transform backgroundParent;
    public GameObject itemPrefab;
    public GameObject itemDescriptionPrefab;
    public float initDescriptionOffset = 0.0f;
    public float offsetLogo = 550f;
    public float scale = 1.0f;
    public UIDropDownPanel errorPanel;
    public Vector3 beckgroundPos = new Vector3(0f, -300f, -50f);
    public GameObject celluralNetworkPanel;
    public GameObject cancelDowlnoadOnReadPanel;
    public Panel freeDiskSpaceErrorPanel;
    public UIEventListener celluralNetworkCancelButtonListener;
    public UIEventListener celluralNetworkConfirmButtonListener;
    public UIEventListener cancelDowlnoadOnReadCancelButtonListener;
    public UIEventListener cancelDowlnoadOnReadConfirmButtonListener;
    public bool isOffline = false;
    public string audioTheme;

    /// <summary>
    /// Side flag for legacy items. It flips after each legacy addItem, and addDescription reads it
    /// without flipping it.
    /// </summary>
    private bool nextLeft = true;
    private float offset = -60f;
    private float offsetDescription;
    private DownloadScheduler downloadScheduler = new DownloadScheduler();
    /// <summary>
    /// Either answer on the cellular dialog sets this false and nothing in this class sets it back,
    /// so the dialog appears at most once per Timeline instance.
    /// </summary>
    private bool showCelluralNetworkConfirmation = true;
    /// <summary>
    /// Holds the issue waiting on the cancel-downloads-on-read dialog; only RequestRead sets it.
    /// </summary>
    private IDownloadIssue itemToRead;

    public void Awake()
    {
        // Both branches overwrite whatever the inspector set. The phone branch scales items by 1.7
        // and starts descriptions 960 units lower.
        if (Utils.IsTablet())
        {
            newItemVerticalStep = 760.0f;
            newDescriptionVerticalStep = 1120f;
            initItemOffset = -60f;
            initDescriptionOffset = 0.0f;
            offsetLogo = 550f;
            scale = 1.0f;
        }
        else
        {
            newItemVerticalStep = 1700f;
            newDescriptionVerticalStep = 1770f;
            initItemOffset = -60f;
            initDescriptionOffset = -960f;
            offsetLogo = 520f;
            scale = 1.7f;
            items.localPosition = Vector3.zero;
        }
        // Must come after the assignments above, because it copies initItemOffset and
        // initDescriptionOffset into the cursors.
        initPanels();


    }

    public void Init()
    {
        gameObject.SetActive(true);
        items.GetComponent<UITable>().Reposition();

        // Only OnDisable removes these handlers, so each Init needs a disable before the next
        // Init, or every handler runs twice.
        DownloadManager.onCelluralNetwork += onCelluralNetwork;
        DownloadManager.onNetworkNotReachable += onNetworkNotReachable;
        DownloadManager.onNetworkReachable += onNetworkReachable;
        DownloadManager.Get.validateNetworkReachability();

        errorPanel.transform.localScale = new Vector3(scale, scale, scale);
        celluralNetworkPanel.transform.localScale = new Vector3(scale, scale, scale);

        errorPanel.SetValidateSubmitDelegate(DownloadManager.Get.validateNetworkReachability);
        celluralNetworkCancelButtonListener.onClick += onCelluralNetworkCancel;
        celluralNetworkConfirmButtonListener.onClick += onCelluralNetworkConfirm;
        cancelDowlnoadOnReadCancelButtonListener.onClick += onCancelDowlnoadOnReadCancel;
        cancelDowlnoadOnReadConfirmButtonListener.onClick += onCancelDowlnoadOnReadConfirm;

        if (audioTheme != null && audioTheme != string.Empty)
        {
            AudioThemeManager.Get.changeAmbientSound(audioTheme);
        }
    }

    private void DestroyChildren(Transform root)
    {
        if (root == null)
        {
            return;
        }
        List<GameObject> childrenToDestroy = new List<GameObject>();
        foreach (Transform child in root)
        {
            childrenToDestroy.Add(child.gameObject);
        }
        // Destroy is deferred to the end of the frame, so the children disappear then rather than
        // during this loop.
        childrenToDestroy.ForEach(child =>
        {
            Destroy(child);
        });
        childrenToDestroy.Clear();
    }

    public void initPanels()
    {
        nextLeft = true;
        offset = initItemOffset;
        offsetDescription = initDescriptionOffset;

        NGUITools.SetActive(freeDiskSpaceErrorPanel.gameObject, false);
        NGUITools.SetActive(celluralNetworkPanel, false);
        NGUITools.SetActive(cancelDowlnoadOnReadPanel, false);
        NGUITools.SetActive(errorPanel.gameObject, false);
	}

    private void OnEnable()
    {
        // Paired with the removal in OnDisable. It also runs when Init activates an inactive
        // object.
        items.GetComponent<UITable>().onReposition += onReposition;
    }

    private void OnDisable()
    {
        DestroyChildren(items);
        DestroyChildren(backgroundParent);
        DownloadManager.onCelluralNetwork -= onCelluralNetwork;
        DownloadManager.onNetworkNotReachable -= onNetworkNotReachable;
        DownloadManager.onNetworkReachable -= onNetworkReachable;

        celluralNetworkCancelButtonListener.onClick -= onCelluralNetworkCancel;
        celluralNetworkConfirmButtonListener.onClick -= onCelluralNetworkConfirm;
        cancelDowlnoadOnReadCancelButtonListener.onClick -= onCancelDowlnoadOnReadCancel;
        cancelDowlnoadOnReadConfirmButtonListener.onClick -= onCancelDowlnoadOnReadConfirm;
        items.GetComponent<UITable>().onReposition -= onReposition;
    }

    private void onCancelDowlnoadOnReadConfirm(GameObject go)
    {
        // Relies on RequestRead having stored itemToRead. Confirming stops every scheduled
        // download first and then reads.
        CancelAllDownloads();
        itemToRead.Read();
        itemToRead = null;
    }

    private void onCancelDowlnoadOnReadCancel(GameObject go)
    {
        itemToRead = null;
    }

    private void onCelluralNetworkConfirm(GameObject go)
    {
        showCelluralNetworkConfirmation = false;
        DownloadManager.Get.Resume();
    }

    private void onCelluralNetworkCancel(GameObject go)
    {
        showCelluralNetworkConfirmation = false;
        DownloadManager.Get.Cancel();
    }

    public void RequestDownload(AbstractDownloadConfig config)
    {
        downloadScheduler.RequestDownload(config);
    }

    public void CancelAllDownloads()
    {
        downloadScheduler.CancelAll();
    }

    public void RequestRead(IDownloadIssue item)
    {
        // While anything is downloading, the read waits on the dialog; otherwise the issue opens
        // at once.
        if (downloadScheduler.isDownloading())
        {
            itemToRead = item;
            NGUITools.SetActive(cancelDowlnoadOnReadPanel, true);
        }
        else
        {
            item.Read();
        }
    }

    private void onNetworkNotReachable(DownloadTask task)
    {
        isOffline = true;
        // Nothing here hides the panel when the network returns. Its submit action re-runs the
        // reachability check wired up in Init.
        NGUITools.SetActive(errorPanel.gameObject, true);
    }
    private void onNetworkReachable(DownloadTask task)
    {
        isOffline = false;
    }

    private void onCelluralNetwork(DownloadTask task)
    {
        if (showCelluralNetworkConfirmation)
        {
            NGUITools.SetActive(celluralNetworkPanel, true);
        }
    }

    public void setBeckground(GameObject bg)
    {
        GameObject bgItem = Instantiate(bg) as GameObject;
        bgItem.transform.parent = backgroundParent;
        bgItem.transform.localPosition = beckgroundPos;
        bgItem.transform.localScale = Vector3.one;
    }

    public void setLogo(GameObject logo, bool isTablet = true)
    {
        GameObject logoItem = Instantiate(logo) as GameObject;
        logoItem.transform.parent = items;
        logoItem.transform.localScale = new Vector3(scale, scale, scale);
        // On a tablet the logo sits at y 550; on a phone it sits at 520 × 1.7 = 884.
        logoItem.transform.localPosition = new Vector3(0f, offsetLogo * scale, 0f);
    }

    public void addItem(Hashtable itemData, Texture2D cover = null, Texture2D titleEn = null, Texture2D titlePl = null, bool isTablet = true)
    {   
        GameObject newItem = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        newItem.transform.parent = items;
        // Each item takes the current cursor and pushes it down by its own widget height. On a
        // phone the first item sits at -60 × 1.7 = -102; with an 800-high widget the cursor moves
        // to -860, so the next item lands at -1462.
        newItem.transform.localPosition = getItemPosition(newItem.GetComponent<UIWidget>());
        newItem.transform.localScale = new Vector3(scale, scale, scale);

        ItemLegacy item = newItem.GetComponent<ItemLegacy>();
        // The item receives the negated flag and then the flag flips, so consecutive legacy items
        // alternate sides.
        item.init(itemData, cover, titleEn, titlePl, this, !nextLeft, isTablet);
        nextLeft = !nextLeft;
    }

    public void addItem(AssetBundle bundle, ItemType type, Hashtable itemData, bool isTablet = true)
    {   
        // Expects assets named "prefab" and "content" in the bundle. Content, if present, is added
        // under items and named after the id, which must be a string.
        GameObject prefab = bundle.Load("prefab", typeof(GameObject)) as GameObject;
        GameObject content = bundle.Load("content", typeof(GameObject)) as GameObject;

        if (content != null)
        {
            GameObject contentItem = Instantiate(content) as GameObject;
            contentItem.transform.parent = items;
            contentItem.name = (string)itemData["id"] + "_content";
        }

        // This overload sets no position and leaves the layout cursors and side flag untouched.
        GameObject newItem = NGUITools.AddChild(items.gameObject, prefab);
        newItem.SetActive(true);

        IItem item = null;
        // Any other type leaves item null, so the new object is never initialised.
        switch (type)
        {
            case ItemType.SIMPLE:   item = newItem.GetComponent<ItemSimple>(); break;
            case ItemType.RICH:     item = newItem.GetComponent<ItemRich>(); break;
            case ItemType.PLAYER:   item = newItem.GetComponent<ItemPlayer>(); break;
        }

        if (item != null)
        {
            item.init(bundle, itemData, this, isTablet);
        }
    }

    /// <summary>
    /// Uses the current side flag without flipping it, so a description takes the side opposite the
    /// last item's.
    /// </summary>
    public void addDescription(Hashtable itemData, Texture2D cover = null, bool isTablet = true)
    {   
        GameObject newItem = Instantiate(itemDescriptionPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        newItem.transform.parent = items;
        newItem.transform.localPosition = getDescriptionPosition();
        newItem.transform.localScale = new Vector3(scale, scale, scale);

        ItemDescription item = newItem.GetComponent<ItemDescription>();
        item.init(itemData, cover, !nextLeft, isTablet);
    }

    private Vector3 getItemPosition(UIWidget widget)
    {
        Vector3 result = new Vector3(0, offset * scale, 0);
        offset -= widget.height;
        return result;
    }

    private Vector3 getDescriptionPosition()
    {
        Vector3 result = new Vector3(0, offsetDescription * scale, 0);
        // Descriptions step by a fixed amount. On a tablet they land at 0, -1120, -2240; on a
        // phone they land at -960 × 1.7 = -1632, then -4641.
        offsetDescription -= newDescriptionVerticalStep;
        return result;
    }

    private void onReposition()
    {
        List<Transform> childs = items.GetComponent<UITable>().children;

        for (int i = 0, c = childs.Count; i < c; ++i)
        {
            Transform t = childs[i];
            // Zeroes x on every table child while keeping y and z, then resets the scroll view on
            // the parent of items if it has one.
            t.localPosition = new Vector3(0, t.localPosition.y, t.localPosition.z);
        }

        UIScrollView sw = items.parent.GetComponent<UIScrollView>();

        if (sw != null)
        {
            sw.ResetPosition();
        }
    }
}
