/*
 * Plays a flipbook from a texture cut into a CountX by CountY grid by moving the material's
 * texture offset and scale. Update advances curTime by speed frames per second, maps it through
 * spriteArray to a cell index, and passes that to setTextureNumber. The material is fetched on the
 * first frame a renderer is found. Receivers get SpriteStart at Start and SpriteEnd when a
 * once-only run finishes.
 */
using UnityEngine;

/// <summary>
/// 스프라이트 애니메이션
/// </summary>
public class SpriteAnimation : MonoBehaviour {
	public enum ePlayType
	{
		ePT_LOOP,
		ePT_PINGPONG,
		ePT_ONCE
	}

	public int CountX;
	public int CountY;

	
	public int[] spriteArray;
	public int nowSprite;
	private float curTime;
	public float speed;
	public ePlayType playtype;
	
	private Material applymater;
	private int PINGPONGDIRECTION=0;
	public GameObject eventStartReciever;
	public GameObject eventEndReciever;

	void Start () {
		// START 이벤트 발생
		if(eventStartReciever!=null){
			eventStartReciever.SendMessage("SpriteStart");
		}
	}
	
	void Update () {

		if(applymater == null){
			if(GetComponent<Renderer>()!= null){
				applymater = GetComponent<Renderer>().renderer.material;

			}else if(GetComponent<ParticleSystem>()!= null){
				applymater = GetComponent<ParticleSystem>().renderer.material;
			}
		}
		
		if(this.spriteArray != null && this.spriteArray.Length > 0 ){
			switch( this.playtype ){
				case ePlayType.ePT_LOOP :
					PINGPONGDIRECTION = 0 ;
					this.curTime += Time.deltaTime*this.speed;
					// Wraps to zero rather than subtracting the length, so any overshoot past the
					// last frame is dropped.
					if( this.curTime >= this.spriteArray.Length ){
						this.curTime = 0;
					}
					int j = this.spriteArray[(int)this.curTime];
					
					this.setTextureNumber( j );
					break;		
					
				case ePlayType.ePT_PINGPONG:
					if(PINGPONGDIRECTION==0){
						this.curTime += Time.deltaTime*this.speed;
					}else if(PINGPONGDIRECTION==1){
						this.curTime -= Time.deltaTime*this.speed;
					}
					
					// At either end the direction flips and curTime is clamped: with length 4,
					// reaching 4.2 restarts backward from 3.
					if( this.curTime >= this.spriteArray.Length ){
						this.PINGPONGDIRECTION = 1;
						this.curTime = spriteArray.Length-1;
					}else if( this.curTime < 0  ){
						this.PINGPONGDIRECTION = 0;
						this.curTime = 0;
					}
					int k =this.spriteArray[(int)this.curTime];
					
					this.setTextureNumber( k );
					break;
	
				case ePlayType.ePT_ONCE:
					PINGPONGDIRECTION = 0;
					
					this.curTime += Time.deltaTime*this.speed;
					if( this.curTime >= this.spriteArray.Length ){
						// END 이벤트 발생
						if(eventEndReciever!=null){
							eventEndReciever.SendMessage("SpriteEnd");
						}
						// Reaching the end destroys the whole GameObject, so no frame is drawn on
						// that final tick.
						Destroy ( this.gameObject );
					}else{
						int i = this.spriteArray[(int)this.curTime];
						
						this.setTextureNumber( i );
					}
					break;
			}
		}
	}
	
	public void setTextureNumber( int i ){
		Vector2 offset = applymater.mainTextureOffset;
		Vector2 scale = applymater.mainTextureScale;
		
		scale.x = 1.0f / this.CountX;
		scale.y = 1.0f / this.CountY;
		// Cells count along rows: with CountX 4, i 6 gives column 2 and row 1, so offset x is 0.5
		// and offset y is one scale.y.
		offset.x = scale.x * ( i % CountX );
		offset.y = scale.y * ( i / CountX );				
		applymater.mainTextureOffset = offset;
		applymater.mainTextureScale = scale;
	}
}
