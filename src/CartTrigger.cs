/*
 * Starts the escort mission when the player's character first enters this x-z area. It summons the
 * escort wagon at the character's position and shows a three-second toast with the
 * EscortWagonMission text.
 */
using UnityEngine;

public class CartTrigger : MonoBehaviour {
    public CartPointTrigger[] cartPoint;
    public Rect rect;
    public bool bSummonCart;

    // 마차 정보
    public int nWagonHp = 100;
    public int nWagonDef = 10;
    public float fWagonSpeed = 5.0f;

    // Use this for initialization
    void Start () {
        rect = new Rect(transform.position.x - (transform.lossyScale.x / 2), transform.position.z - (transform.lossyScale.y / 2), transform.lossyScale.x, transform.lossyScale.y);
    }

    // Update is called once per frame
    void Update()
    {
        // Once bSummonCart is true, whether set ahead of time or by an earlier summon, no further
        // checks run.
        if (bSummonCart == true)
            return;

        GamePlayScene gamePlayScene = GamePlayScene.instance;

        if (gamePlayScene == null)
            return;

        if (gamePlayScene.cMyCharacter == null)
            return;

        Vector3 vec = gamePlayScene.cMyCharacter.transform.position;

        if (Contains(vec))
        {
            gamePlayScene.OnSummonEscortWagon(gamePlayScene.cMyCharacter.transform.position);
            bSummonCart = true;

            string strText = DataManager.TEXT("EscortWagonMission");
            NGUIToast.MakeText(strText, 3.0f);
            NGUIToast.Show();
        }
    }

    public bool Contains(Vector3 vec)
    {
        Vector2 vec2 = new Vector2(vec.x, vec.z);
        // The rect is rebuilt from lossyScale on each call, so the area matches the object's world
        // size and current placement.
        rect = new Rect(transform.position.x - (transform.lossyScale.x / 2), transform.position.z - (transform.lossyScale.y / 2), transform.lossyScale.x, transform.lossyScale.y);
        return rect.Contains(vec2);
    }
}
