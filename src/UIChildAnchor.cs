/*
 * Keeps this object offset inward from the edge its parent UIAnchor is pinned to. Awake reads the
 * anchor side, then Update re-applies the offset from CalculateOffset each time
 * Util.ScreenOrientation changes. The offset grows with how far the root's manual height
 * (portrait) or width (landscape) exceeds 1136. The static CalculateScreenPos and
 * CalculateLocalPos reuse the same offset to give an anchored edge point as a screen ratio or a
 * local position.
 */
using UnityEngine;

public class UIChildAnchor : MonoBehaviour {
    public static float PORTRAIT_SAFESIZE_TOP = 74.995f;
    public static float PORTRAIT_SAFESIZE_BOTTOM = 57.95f;
    public static float PORTRAIT_SAFESIZE_MARGIN = 27.271f;

    public static float LANDSCAPE_SAFESIZE_SIDE = 74.995f;
    public static float LANDSCAPE_SAFESIZE_BOTTOM = 35.793f;
    public static float LANDSCAPE_SAFESIZE_MARGIN = 34.089f;

    private GameMain mGame;
    /// <summary>
    /// Read once in Awake, so a later change to the parent anchor's side is not picked up.
    /// </summary>
    private UIAnchor.Side mSide;
    /// <summary>
    /// Last orientation applied; UpdatePos compares against it to skip recalculating on frames
    /// where nothing turned.
    /// </summary>
    private ScreenOrientation mScreenDir;

    void Awake() {
        mGame = SingletonMonoBehaviour<GameMain>.Instance;
        // Without a UIAnchor on the parent the side stays Center, which matches no case in
        // CalculateOffset and gives a zero offset.
        mSide = UIAnchor.Side.Center;
        GameObject parent = transform.parent.gameObject;
        UIAnchor ancor = parent.GetComponent<UIAnchor>();
        if (null != ancor) {
            mSide = ancor.side;
        }
        // Forced because mScreenDir has not been set yet and might already equal the current
        // orientation.
        UpdatePos(true);
    }

    public void OnDestroy() {
        if (transform.parent.gameObject != null) {
            // Removing this child also removes the anchor parent it was placed under.
            GameObject.Destroy(transform.parent.gameObject);
        }
    }

    void Update() {
        UpdatePos(false);
    }

    /// <summary>
    /// A change to the root's manual height or width alone does not trigger a recalculation; only
    /// an orientation change or force does.
    /// </summary>
    private void UpdatePos(bool force) {
        if (mScreenDir != Util.ScreenOrientation || force) {
            mScreenDir = Util.ScreenOrientation;
            Vector2 pos = CalculateOffset(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, mSide, Util.ScreenOrientation);
            gameObject.transform.localPosition = new Vector3(pos.x, pos.y, 0);
        }
    }

    /// <summary>
    /// For example, in portrait with manualHeight 1384, zoom is (1384 - 1136) / 248 = 1, so Bottom
    /// gives offsetY 57.95. At 1136, zoom is 0 and there is no offset. Below 1136, zoom is negative
    /// and the offset points outward. Other orientations return (0, 0).
    /// </summary>
    private static Vector2 CalculateOffset(int manualHeight, int manualWidth, UIAnchor.Side side, ScreenOrientation o) {
        float offsetX = 0;
        float offsetY = 0;
        float ppu = 248;
        float zoom = 0;

        if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown) {
            float offsetHeight = manualHeight - 1136f;
            zoom = offsetHeight / ppu;
            switch (side) {
                case UIAnchor.Side.Bottom:
                    offsetY = PORTRAIT_SAFESIZE_BOTTOM * zoom;
                    break;

                case UIAnchor.Side.BottomLeft:
                    offsetY = PORTRAIT_SAFESIZE_BOTTOM * zoom;
                    offsetX = PORTRAIT_SAFESIZE_MARGIN * zoom;
                    break;

                case UIAnchor.Side.BottomRight:
                    offsetY = PORTRAIT_SAFESIZE_BOTTOM * zoom;
                    // The sign flips so right-side anchors move left, toward the centre, and top
                    // anchors move down.
                    offsetX = PORTRAIT_SAFESIZE_MARGIN * zoom * -1;
                    break;

                case UIAnchor.Side.Left:
                    offsetX = PORTRAIT_SAFESIZE_MARGIN * zoom;
                    break;

                case UIAnchor.Side.Right:
                    offsetX = PORTRAIT_SAFESIZE_MARGIN * zoom * -1;
                    break;

                case UIAnchor.Side.Top:
                    offsetY = PORTRAIT_SAFESIZE_TOP * zoom * -1;
                    break;

                case UIAnchor.Side.TopLeft:
                    offsetY = PORTRAIT_SAFESIZE_TOP * zoom * -1;
                    offsetX = PORTRAIT_SAFESIZE_MARGIN * zoom;
                    break;

                case UIAnchor.Side.TopRight:
                    offsetY = PORTRAIT_SAFESIZE_TOP * zoom * -1;
                    offsetX = PORTRAIT_SAFESIZE_MARGIN * zoom * -1;
                    break;
            }
        }
        else if ((o == ScreenOrientation.LandscapeLeft) || (o == ScreenOrientation.LandscapeRight)) {
            // Landscape scales by width rather than height, with the same 1136 base and 248
            // divisor.
            float offsetWidth = manualWidth - 1136f;
            zoom = offsetWidth / ppu;
            switch (side) {
                case UIAnchor.Side.Bottom:
                    offsetY = LANDSCAPE_SAFESIZE_BOTTOM * zoom;
                    break;

                case UIAnchor.Side.BottomLeft:
                    offsetY = LANDSCAPE_SAFESIZE_BOTTOM * zoom;
                    // The horizontal inset is SIDE plus MARGIN; at zoom 1 that is 74.995 + 34.089
                    // = 109.084.
                    offsetX = (LANDSCAPE_SAFESIZE_SIDE + LANDSCAPE_SAFESIZE_MARGIN) * zoom;
                    break;

                case UIAnchor.Side.BottomRight:
                    offsetY = LANDSCAPE_SAFESIZE_BOTTOM * zoom;
                    offsetX = (LANDSCAPE_SAFESIZE_SIDE + LANDSCAPE_SAFESIZE_MARGIN) * zoom * -1;
                    break;

                case UIAnchor.Side.Left:
                    offsetX = (LANDSCAPE_SAFESIZE_SIDE + LANDSCAPE_SAFESIZE_MARGIN) * zoom;
                    break;

                case UIAnchor.Side.Right:
                    offsetX = (LANDSCAPE_SAFESIZE_SIDE + LANDSCAPE_SAFESIZE_MARGIN) * zoom * -1;
                    break;

                // Top gets no vertical offset in landscape, and TopLeft and TopRight shift only
                // horizontally.
                case UIAnchor.Side.Top:
                    break;

                case UIAnchor.Side.TopLeft:
                    offsetX = (LANDSCAPE_SAFESIZE_SIDE + LANDSCAPE_SAFESIZE_MARGIN) * zoom;
                    break;

                case UIAnchor.Side.TopRight:
                    offsetX = (LANDSCAPE_SAFESIZE_SIDE + LANDSCAPE_SAFESIZE_MARGIN) * zoom * -1;
                    break;
            }
        }
        return new Vector2(offsetX, offsetY);
    }

    public static Vector2 CalculateScreenPos(int manualHeight, int manualWidth, UIAnchor.Side side, ScreenOrientation o) {
        // Half the logical screen size, so edges lie at plus or minus this value around a centred
        // origin.
        Vector2 screenSize = Util.LogScreenSize() / 2;
        float x = 0;
        float y = 0;

        switch (side) {
            case UIAnchor.Side.Bottom:
                y = -screenSize.y;
                break;
            case UIAnchor.Side.BottomLeft:
                x = -screenSize.x;
                y = -screenSize.y;
                break;
            case UIAnchor.Side.BottomRight:
                x = screenSize.x;
                y = -screenSize.y;
                break;
            case UIAnchor.Side.Left:
                x = -screenSize.x;
                break;
            case UIAnchor.Side.Right:
                x = screenSize.x;
                break;
            case UIAnchor.Side.Top:
                y = screenSize.y;
                break;
            case UIAnchor.Side.TopLeft:
                x = -screenSize.x;
                y = screenSize.y;
                break;
            case UIAnchor.Side.TopRight:
                x = screenSize.x;
                y = screenSize.y;
                break;
        }
        var offset = CalculateOffset(manualHeight, manualWidth, side, o);
        x += offset.x;
        y += offset.y;
        // Dividing by the half-size turns the edge point plus offset into a ratio where the bare
        // edges are at -1 and 1.
        return new Vector2(x / screenSize.x, y / screenSize.y);
    }

    public static Vector2 CalculateLocalPos(int manualHeight, int manualWidth, UIAnchor.Side side, ScreenOrientation o)
    {
        Vector2 screenSize = Util.LogScreenSize() / 2;
        Vector2 ratio = CalculateScreenPos(manualHeight, manualWidth, side, o);
        // Multiplying by the same half-size undoes the ratio, giving the edge position plus offset
        // in local units, provided Util.LogScreenSize returns the same nonzero size on both calls.
        return new Vector2(ratio.x * screenSize.x, ratio.y * screenSize.y);
    }
}
