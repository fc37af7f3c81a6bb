/*
 * Picks the mouse cursor image from a type (arrow or hand) and a pressed state. Each frame, Update
 * derives the state from the left mouse button. SetCursor returns early when neither value
 * changes, so the image is only reapplied on a change. UpdateCursor searches the configured
 * entries for the matching pair.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CursorController : MonoBehaviour
{
    public static CursorController instance;
    
    public enum CURSOR_TYPE {
        ARROW,
        HAND
    };
    
    public enum CURSOR_STATE {
        UP,
        DOWN
    };

    [System.Serializable]
    public struct CursorData {
        public CURSOR_TYPE cursorType;
        public CURSOR_STATE cursorState;
        public Texture2D cursorTexture;
        public Vector2 cursorOffset;
    }

    public CURSOR_TYPE cursorType {
        get; private set;
    }
    
    public CURSOR_STATE cursorState {
        get; private set;
    }
    
    private bool isWebEdge = false;
    
    [SerializeField] private CursorData[] cursors;

    private void Awake() {
        // Each new instance replaces the static reference.
        instance = this;
    }

    private void Start()
    {
        // Applies the image for the starting values ARROW and UP, the first members of each enum.
        UpdateCursor();
    }

    private void Update()
    {
        SetCursor(cursorType, Input.GetMouseButton(0) ? CURSOR_STATE.DOWN : CURSOR_STATE.UP);
    }

    public void SetCursor(CURSOR_TYPE cursorType) {
        SetCursor(cursorType, cursorState);
    }

    public void SetCursor(CURSOR_TYPE cursorType, CURSOR_STATE cursorState) {
        if (this.cursorType == cursorType && this.cursorState == cursorState) {
            return;
        }
        
        this.cursorType = cursorType;
        this.cursorState = cursorState;

        UpdateCursor();
    }

    private void UpdateCursor() {
        for (int i = 0; i < cursors.Length; i++) {
            // If several entries match, each is applied in turn and the last one wins. If none
            // match, the current cursor stays as it is.
            if (cursors[i].cursorState == cursorState && cursors[i].cursorType == cursorType) {
                Cursor.SetCursor(cursors[i].cursorTexture, cursors[i].cursorOffset, isWebEdge ? CursorMode.ForceSoftware : CursorMode.Auto);
            }
        }
    }
}
