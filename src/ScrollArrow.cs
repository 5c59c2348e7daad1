/*
 * Shows or hides a scroll-hint arrow for a ScrollRect by watching its content's anchored position.
 * Start picks the axis from the ScrollRect flags. The first Update measures the content against
 * the view and disables the arrow when everything fits. Otherwise it records the arrow's placement
 * and the starting scroll offset. Later Updates act only when the offset changes: a Forward arrow
 * shows only near the start offset, and a Backward arrow only away from it. Hiding moves the arrow
 * far away instead of deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollArrow : MonoBehaviour 
{
    /// <summary>
    /// A Forward arrow is visible at the scroll start. A Backward arrow is visible once the view
    /// has scrolled away from the start.
    /// </summary>
    public enum DirectionType
    {
        Forward = 1,
        Backward = 2
    }

    /// <summary>
    /// Chosen from the ScrollRect flags in Start. Horizontal wins when both flags are enabled.
    /// </summary>
    private enum OrientationType
    {
        Horizontal = 1,
        Vertical = 2
    }

    /// <summary>
    /// Hiding moves the arrow to this point instead of deactivating it, so Update keeps running and
    /// can bring the arrow back. As a Vector3 it becomes (10000, 10000, 0) in world space.
    /// </summary>
    private Vector2 hiddenPosition = new Vector2(10000, 10000);

    // スクロールビュー
    public ScrollRect ScrollView;

    // 矢印の表示/非表示の切り替えに使用するTuningValue
    public int TuningValue = 1; 

    // 矢印の向き
    public DirectionType Direction = DirectionType.Forward;

    // スクロールビューの向き
    private OrientationType orientation;

    // 初回判定
    private bool first;

    // 矢印の初期表示位置
    private Vector2 drawPosition;

    // スクロールビューの開始位置
    private float startPosition;

    // スクロールビューの前回ステータス
    private float prePosition;

    // Use this for initialization
    void Start()
    {
        // スクロールビューの向きを取得
        if (this.ScrollView.horizontal)
        {
            this.orientation = OrientationType.Horizontal;
        }
        else if (this.ScrollView.vertical)
        {
            // If neither axis is enabled, orientation keeps its default 0 and no switch case
            // matches. Then pos, viewSize and contentSize all stay 0, so the arrow is deactivated.
            this.orientation = OrientationType.Vertical;
        }

        // Puts off the size measurement until the first Update.
        this.first = true;
    }

    // Update is called once per frame
    void Update()
    {
        // スクロールビューの位置を取得
        float pos = 0;
        // pos is the content's anchored x or y: the raw scroll offset that is compared with
        // startPosition below.
        switch (this.orientation)
        {
            case OrientationType.Horizontal:
                pos = this.ScrollView.content.anchoredPosition.x;
                break;

            case OrientationType.Vertical:
                pos = this.ScrollView.content.anchoredPosition.y;
                break;
        }

        // 初回判定
        if (this.first)
        {
            // The content must carry a HorizontalLayoutGroup or VerticalLayoutGroup that matches
            // the orientation. Size is padding plus each child plus one spacing between children;
            // e.g. padding 10+10, three 100-wide children and spacing 5 give 330.
            float viewSize = 0;
            float contentSize = 0;

            switch (this.orientation)
            {
                case OrientationType.Horizontal:

                    // ビューの横幅を取得
                    viewSize = this.ScrollView.gameObject.GetComponent<RectTransform>().rect.width;

                    // パディングの左幅
                    contentSize += this.ScrollView.content.GetComponent<HorizontalLayoutGroup>().padding.left;

                    // 子の幅を合計
                    for (int i = 0; i < this.ScrollView.content.childCount; i++)
                    {
                        // レイアウトエレメントで最小の横幅が設定されていたら、その値を使用する
                        if (null != this.ScrollView.content.GetChild(i).GetComponent<LayoutElement>() && 
                            0 != this.ScrollView.content.GetChild(i).GetComponent<LayoutElement>().minWidth)
                        {
                            // A nonzero LayoutElement minWidth replaces the child's rect width.
                            // For example, minWidth 120 on a 100-wide child counts as 120.
                            contentSize += this.ScrollView.content.GetChild(i).GetComponent<LayoutElement>().minWidth;
                        }
                        else
                        {
                            contentSize += this.ScrollView.content.GetChild(i).GetComponent<RectTransform>().rect.width;
                        }

                        // 子の間隔
                        if (0 < i)
                        {
                            // Spacing is added before every child except the first, so n children
                            // add n - 1 gaps.
                            contentSize += this.ScrollView.content.GetComponent<HorizontalLayoutGroup>().spacing;
                        }
                    }

                    // パディングの右幅
                    contentSize += this.ScrollView.content.GetComponent<HorizontalLayoutGroup>().padding.right;

                    break;

                case OrientationType.Vertical:

                    // ビューの縦幅を取得
                    viewSize = this.ScrollView.gameObject.GetComponent<RectTransform>().rect.height;

                    // パディングの上幅
                    contentSize += this.ScrollView.content.GetComponent<VerticalLayoutGroup>().padding.top;

                    // 子の幅を合計
                    for (int i = 0; i < this.ScrollView.content.childCount; i++)
                    {
                        // レイアウトエレメントで最小の縦幅が設定されていたら、その値を使用する
                        if (null != this.ScrollView.content.GetChild(i).GetComponent<LayoutElement>() &&
                            0 != this.ScrollView.content.GetChild(i).GetComponent<LayoutElement>().minHeight)
                        {
                            contentSize += this.ScrollView.content.GetChild(i).GetComponent<LayoutElement>().minHeight;
                        }
                        else
                        {
                            // Same rule for heights: a zero or absent minHeight falls back to the
                            // child's rect height.
                            contentSize += this.ScrollView.content.GetChild(i).GetComponent<RectTransform>().rect.height;
                        }

                        // 子の間隔
                        if (0 < i)
                        {
                            contentSize += this.ScrollView.content.GetComponent<VerticalLayoutGroup>().spacing;
                        }
                    }

                    // パディングの下幅
                    contentSize += this.ScrollView.content.GetComponent<VerticalLayoutGroup>().padding.bottom;
                    
                    break;
            }

            // コンテンツがビューに含まれる場合
            if (contentSize <= viewSize)
            {
                // Content that fits the view, equal size included, needs no arrow.
                // SetActive(false) also stops Update, and this script does not reactivate the
                // arrow.
                this.gameObject.SetActive(false);
            }
            else
            {
                // The arrow's world position from the scene. Showing it later restores exactly
                // this point.
                this.drawPosition = this.gameObject.transform.position;
                // The first measured offset becomes the reference for "at the start". prePosition
                // is set to match it, so no change is detected until the content moves.
                this.startPosition = pos;
                this.prePosition = pos;
                // 上矢印は先頭では隠す
                if (this.Direction == DirectionType.Backward)
                {
                    this.gameObject.transform.position = this.hiddenPosition;
                }
            }

            // After the first pass a Forward arrow keeps its scene placement, and a Backward one
            // stays hidden, until pos first changes.
            this.first = false;
        }

        // スクールビューの状態が変わった場合
        if (!this.prePosition.Equals(pos))
        {
            // 矢印が下矢印
            if (this.Direction == DirectionType.Forward)
            {
                // スクールビューの先頭
                if (System.Math.Abs(pos - this.startPosition) < this.TuningValue)
                {
                    // Being within TuningValue of the start offset counts as at the start. For
                    // example, with TuningValue 1 and startPosition 0, pos -0.6 shows the Forward
                    // arrow and pos -3 hides it.
                    this.gameObject.transform.position = this.drawPosition;
                }
                else
                {
                    this.gameObject.transform.position = this.hiddenPosition;
                }
            }
            // 矢印が上矢印
            else
            {
                // スクールビューの先頭
                if (System.Math.Abs(pos - this.startPosition) < this.TuningValue)
                {
                    // Backward mirrors Forward: hidden near the start, and shown once the view has
                    // scrolled at least TuningValue away.
                    this.gameObject.transform.position = this.hiddenPosition;
                }
                else
                {
                    this.gameObject.transform.position = this.drawPosition;
                }
            }

            // スクールビューの前回読み込み位置
            this.prePosition = pos;
        }
    }
}
