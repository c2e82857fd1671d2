/*
 * Applies a fixed camera offset once the player's character enters this object's x-z area, then
 * removes the component so the offset is set only one time.
 */
using UnityEngine;

public class CamDirTrigger : MonoBehaviour {
    public Vector3 vecCamPos;

    public Rect	rect;
    
    // Use this for initialization
    void Start () {
        if (renderer != null)
            renderer.enabled = false;

        // The rect is centered in world x-z, with local y scale used as the z depth.
        rect = new Rect(transform.position.x - (transform.localScale.x/2), transform.position.z - (transform.localScale.y/2), transform.localScale.x, transform.localScale.y);
    }
    
    // Update is called once per frame
    void Update () {
        
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
            return;
        
        if (gamePlayScene.cMyCharacter == null)
            return;
        
        Vector3 vec = gamePlayScene.cMyCharacter.transform.position;
        
        if(Contains(vec))
        {
            gamePlayScene._cGamePlayCam.fXAdd = vecCamPos.x;
            gamePlayScene._cGamePlayCam.fYAdd = vecCamPos.y;
            gamePlayScene._cGamePlayCam.fZAdd = vecCamPos.z;
            // The offsets are written before UpdateBaseDir, so the follow camera recomputes its
            // base direction from the new values.
            gamePlayScene._cFollowCamera.UpdateBaseDir();
            
            Destroy(this);// 값을 설정해준 다음에는 사라지도록...
        }
    }
    
    public bool Contains(Vector3 vec)
    {
        Vector2 vec2 = new Vector2(vec.x, vec.z);

        return rect.Contains(vec2);
    }
}
