using System.Collections;
using UnityEngine;

/// <summary>
/// 스플래시 화면 (이미지 재생 후 타이틀 화면으로 바로 넘어간다)
/// </summary>
public class SplashScene : MonoBehaviour
{
	public UITexture 	img;
	
	void Start()
	{
		Debug.Log("SplashScene Start");
		StartCoroutine(NextScene());
	}
	
	IEnumerator NextScene()
	{
		// The screen is cleared to black before and after the resolution change, with short waits,
		// so no stale frame shows while the screen is resized.
		GL.Clear(true, true, Color.black, 0);
		yield return new WaitForSeconds(0.1f);
		
		// 화면비율 조정
		MainController.SetScreenResolution(true, false);
		
		yield return new WaitForSeconds(0.1f);
		
		GL.Clear(true, true, Color.black, 0);
		yield return new WaitForSeconds(0.1f);
			
		// 이미지 바로 표시
		if(img!=null)
		{
		   img.gameObject.SetActive(true);
		}

		yield return new WaitForSeconds(0.1f);

		Debug.Log("SplashScene Next");
		// The image is shown only about 0.1 seconds before MainScene is loaded.
		Application.LoadLevel("MainScene");
	}
}
