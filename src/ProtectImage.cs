/*
 * Reference-counted overlay kept above its siblings. Each Add either creates it or increments its
 * count, and each Sub decrements, destroying it below 1. Info text and the close button are set
 * only on the Add that creates it. Close drops every hold at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProtectImage : MonoBehaviour
{
    public GameObject infoPanel;
    public GameObject closeButton;
    public Text infoText;

    public static ProtectImage Instance = null;

    int count = 1;

    void OnDestroy()
    {
        Instance = null;
    }
    void Awake()
    {
        Instance = this;
    }
    void Update()
    {
        // Runs every frame so overlays added later still end up underneath it.
        transform.SetAsLastSibling();
    }
    public static void Add(string info = null, bool close = false)
    {
        if (Instance != null)
        {
            Instance.count++;
        }
        else{
            // Relies on Awake setting Instance to the new object.
            PrefabManager.New("ProtectImage");
            Instance.transform.SetParent(MyCanvas.Main.transform, false);
            if (info != null)
            {
                Instance.infoPanel.SetActive(true);
                Instance.infoText.text = info;
            }
            else
            {
                Instance.infoPanel.SetActive(false);
            }

            if (close)
            {
                Instance.closeButton.SetActive(true);
            }
            else
            {
                Instance.closeButton.SetActive(false);
            }
        }
        Debug.Log("ProtectImage count = " + Instance.count);
    }
    public static void Sub()
    {
        if (Instance != null)
        {
            Instance.count--;
            Debug.Log("ProtectImage count = " + Instance.count);
            if (Instance.count < 1)
            {
                // Immediate destruction runs OnDestroy at once, so Instance is null before an Add
                // that follows in the same frame.
                DestroyImmediate(Instance.gameObject);
            }
        }
        else
        {
            Debug.Log("???????????");
        }
    }
    public void Close()
    {
        // Forces the count to 1 so the following Sub removes the overlay whatever the outstanding
        // Adds.
        count = 1;
        Sub();
    }
}
