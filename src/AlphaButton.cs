/*
 * Makes an Image-based button react only where its sprite is opaque, and shows a highlight object
 * while the pointer is over it. The UI raycaster calls IsRaycastLocationValid, which maps the
 * screen point into the sprite's texture and tests that pixel's alpha. Start must have run first
 * so the sprite is cached. Pointer enter and exit only toggle the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[RequireComponent(typeof(Image))]
public class AlphaButton : MonoBehaviour, ICanvasRaycastFilter, IPointerEnterHandler, IPointerExitHandler
{
    public float alpha;
    private Image image;
    private Sprite sprite;
    private Button button;

    private Camera cam;

    [SerializeField]
    private GameObject highLigth;
    

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        RectTransform rect = (RectTransform)transform;
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, sp, eventCamera, out localPoint);
        // Turns the pivot-relative local point into a 0..1 fraction of the rect. For example, with
        // pivot 0.5 on a 200-wide rect, local x -100 becomes 0 and +100 becomes 1.
        Vector2 normalizedPoint = new Vector2((localPoint.x + rect.pivot.x * rect.rect.width) / rect.rect.width, (localPoint.y + rect.pivot.y * rect.rect.height) / rect.rect.height);
        Rect r = sprite.textureRect;
        // Adding the textureRect origin makes a sprite packed in an atlas sample its own region,
        // not the atlas corner.
        int x = Mathf.FloorToInt(r.x + r.width * normalizedPoint.x);
        int y = Mathf.FloorToInt(r.y + r.height * normalizedPoint.y);
        try
        {
            // GetPixel throws when the texture is not readable. The catch then destroys this
            // filter, so later raycasts fall back to the plain Image.
            return sprite.texture.GetPixel(x, y).a > 0f;
        }
        catch (UnityException)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
            Destroy(this);
            return false;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        highLigth.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        highLigth.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Image>().alphaHitTestMinimumThreshold = alpha;
        image = GetComponent<Image>();
        sprite = image.sprite;
        button = gameObject.GetComponent<Button>();
        cam = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
