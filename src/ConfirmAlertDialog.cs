/*
 * Lays out a confirmation dialog whose description is a list of separately styled labels instead
 * of one text block. SetLabelSetting must be called before BuildDialog; without it, the
 * ConfirmDialog layout is used unchanged. Title, frame, sort order and buttons follow the base
 * class's fields and TryCreateButton.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfirmAlertDialog : ConfirmDialog
{
    /// <summary>
    /// Stays null until SetLabelSetting receives a non-null list. Whether it is null decides which
    /// layout BuildDialog uses.
    /// </summary>
    private List<LabelSetting> mSetting;

    public ConfirmAlertDialog()
    {
    }

    public override void BuildDialog()
    {
        if (this.mSetting == null)
        {
            base.BuildDialog();
            return;
        }
        if (this.ReservedSortingOrder > 0)
        {
            this.mPanel.sortingOrder = this.ReservedSortingOrder;
            this.mPanel.depth = this.ReservedSortingOrder;
        }
        UIFont atlasFont = GameMain.LoadFont();

        base.InitDialogFrame(this.mDialogSize, null, null, 0, 0);
        if (this.mIsUseTitle)
        {
            base.InitDialogTitle(this.mTitle, null, null, 0, 0);
        }
        for (int i = 0; i < this.mSetting.Count; i++)
        {
            ConfirmAlertDialog.LabelSetting labelSetting = this.mSetting[i];
            UILabel uilabel = Util.CreateLabel("Desc" + i, base.gameObject, atlasFont);
            // Each label's depth is base+4+i, so later labels draw over earlier ones.
            Util.SetLabelInfo(uilabel, labelSetting.Description, this.mBaseDepth + 4 + i, labelSetting.Position, labelSetting.FontSize, 0, 0, labelSetting.Pivot);
            uilabel.SetDimensions((int)labelSetting.Dimension.x, (int)labelSetting.Dimension.y);
            uilabel.overflowMethod = labelSetting.Overflow;
            uilabel.spacingY = 6;
            uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
            // The default color is applied first and is replaced only when the setting sets
            // UseColor.
            if (labelSetting.UseColor)
            {
                uilabel.color = labelSetting.DescColor;
            }
        }
        if (this.mRequestCreateButton)
        {
            base.TryCreateButton();
        }
    }

    public void SetLabelSetting(List<ConfirmAlertDialog.LabelSetting> a_list)
    {
        if (a_list != null)
        {
            // Stores a copy, so later changes to the caller's list do not reach the dialog. A null
            // list keeps whatever was set before.
            this.mSetting = new List<ConfirmAlertDialog.LabelSetting>(a_list);
        }
    }

    public class LabelSetting
    {
        public LabelSetting()
        {
            this.FontSize = 26;
            this.UseColor = false;
            this.DescColor = Def.DEFAULT_MESSAGE_COLOR;
            this.Pivot = UIWidget.Pivot.Center;
            this.Overflow = UILabel.Overflow.ShrinkContent;
            // The dimension is computed from the default FontSize of 26: 400 by 26*2+10 = 62.
            // Setting FontSize afterwards leaves Dimension unchanged.
            this.Dimension = new Vector2(400f, (float)(this.FontSize * 2 + 10));
        }

        public int FontSize { get; set; }

        public UIWidget.Pivot Pivot { get; set; }

        public Vector3 Position { get; set; }

        public string Description { get; set; }

        public bool UseColor { get; set; }

        public Color DescColor { get; set; }

        public UILabel.Overflow Overflow { get; set; }

        public Vector2 Dimension { get; set; }
    }
}
