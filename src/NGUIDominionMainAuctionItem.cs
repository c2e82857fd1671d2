/*
 * Displays one auction row for an adjutant. SetInfo copies the wrapped record's name, grade, four
 * stats and gold price into labels, and tints the name by grade. The buy button passes the stored
 * data to a callback carried inside that data, and the view button passes its NO as a string. The
 * list base class fills rows through OnSetItemData.
 */
using UnityEngine;

public class NGUIDominionMainAuctionItem : BaseListItem
{
    public UILabel nameLabel;
    public UILabel gradeLabel;
    public UILabel intelLabel;
    public UILabel charmLabel;
    public UILabel energyLabel;
    public UILabel leadershipLabel;
    public UILabel goldLabel;
    protected NGUIDominionMainAuctionItemData _data;
    protected Color _gradeColor = new Color(147f / 255f, 0f / 255f, 197f / 255f);

    private void Awake()
    {
        this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    public void SetInfo(NGUIDominionMainAuctionItemData data)
    {
        // A row already showing an entry with the same NO returns here, so no label is rewritten
        // even if the new object's gold differs.
        if (this._data != null && this._data._data.NO == data._data.NO)
            return;
        this._data = data;
        Color color = Color.white;
        // Grades 1–2 stay white, 3–4 are green, 5 is blue and 6 uses _gradeColor; anything above 6
        // keeps the white default, so grade 7 shows white.
        if (data._data.grade <= 2)
            color = Color.white;
        else if (data._data.grade <= 4)
            color = Color.green;
        else if (data._data.grade <= 5)
            color = Color.blue;
        else if (data._data.grade <= 6)
            color = this._gradeColor;
        this.nameLabel.text = DataManager.TEXT(data._data.name);
        this.nameLabel.color = color;
        this.gradeLabel.text = data._data.grade.ToString();
        this.intelLabel.text = data._data.INT.ToString();
        this.charmLabel.text = data._data.POL.ToString();
        this.energyLabel.text = data._data.STR.ToString();
        this.leadershipLabel.text = data._data.LDS.ToString();
        this.goldLabel.text = string.Format("{0:n0}", (object)data.gold);
    }

    public override void OnSetItemData(int index, object data)
    {
        base.OnSetItemData(index, data);
        this.SetInfo((NGUIDominionMainAuctionItemData)data);
    }

    public override void OnStopedList()
    {
        base.OnStopedList();
    }

    public void OnClickBuyButton()
    {
        if (this._data.onClickBuy == null)
            return;
        this._data.onClickBuy(this._data);
    }

    public void OnClickViewButton()
    {
        if (this._data.onClickView == null)
            return;
        this._data.onClickView(this._data._data.NO.ToString());
    }
}
