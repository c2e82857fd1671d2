/*
 * Shows images on this object's UITexture, either downloaded from a URL or built as a face
 * material from character data. Downloaded textures go into a cache that all instances share,
 * keyed by URL, so a repeated URL is shown without fetching it again. SetTexture is the single
 * place that writes both the cache and the sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent(typeof(UITexture))]
public class NGUIImageDownloader : MonoBehaviour
{
    private const int MAX_CACHE_COUNT = 30;
    private const float fDOWNLOAD_TIMEOUT = 0.1f;

    private UITexture m_Sprite;

	/// <summary>
	/// This cache is static, so every downloader shares it; the eviction step in SetTexture bounds
	/// its size.
	/// </summary>
	private static Dictionary<string, Texture2D> htTextureCache = new Dictionary<string, Texture2D>();

    
    private void Awake() 
    {
        if (m_Sprite == null) 
        {        
            m_Sprite = gameObject.GetComponent<UITexture>();
        }
    }
    
    public void DownloadImage(string strURL) 
    {
        if (m_Sprite == null) 
        {        
            m_Sprite = gameObject.GetComponent<UITexture>();
        }

        // A null or empty URL does nothing; a cached URL is applied at once, and any other URL
        // starts a download.
        if (!string.IsNullOrEmpty(strURL) && htTextureCache.ContainsKey(strURL))
        {
            SetTexture(strURL, null);
        }
        else
        {
            if (!string.IsNullOrEmpty(strURL))
            {
                StartCoroutine(ProcessDownload(strURL));
            }
        }
    }

    private IEnumerator ProcessDownload(string strURL) 
    {
        if (!htTextureCache.ContainsKey(strURL))
        {
            WWW xImage = new WWW(strURL);
            xImage.threadPriority = ThreadPriority.Low;
            yield return xImage;

            // On a download error, the sprite is left unchanged and nothing is cached.
            if (!string.IsNullOrEmpty(xImage.error))
            {
                xImage.Dispose();
                yield break;
            }

            // The texture starts at the widget size; LoadImageIntoTexture replaces it with the
            // downloaded image.
            Texture2D xTexture = new Texture2D(m_Sprite.width, m_Sprite.height, TextureFormat.ARGB32, false, true);

            xImage.LoadImageIntoTexture(xTexture);

            if (xTexture != null)
            {
                SetTexture(strURL, xTexture);
            }

            xImage.Dispose();
            xImage = null;  
        }
        else
        {
            SetTexture(strURL, null);
        }
    }

    private void SetTexture(string strURL, Texture2D xTexture)
    {
        // A cached entry wins over the texture passed in.
        if (htTextureCache.ContainsKey(strURL))
        {
            if (m_Sprite != null)
            {
                m_Sprite.mainTexture = htTextureCache[strURL];
            }
        }
        else
        {
            // Once more than 30 entries are held, whichever entry the enumeration yields first is
            // removed before adding, so the cache tops out at 31 entries.
            if (htTextureCache.Count > MAX_CACHE_COUNT)
            {
                foreach (KeyValuePair<string, Texture2D> keyValuePair in htTextureCache)
                {
                    htTextureCache.Remove(keyValuePair.Key);
                    break;
                }
            }

            htTextureCache.Add(strURL, xTexture);

            if (m_Sprite != null)
            {
                m_Sprite.mainTexture = xTexture; 
            }
        }

        xTexture = null;
        
        // This runs after every call, including cache hits.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    
    /// <summary>
    /// Builds a face material from the character's icon face data, with the face image as the main
    /// texture plus an alpha mask and mask index. It then clears mainTexture. Unknown keys log a
    /// warning and return.
    /// </summary>
    public void SetMaterial(string strCharKey)
    {
		if (string.IsNullOrEmpty(strCharKey))
			return;

        if (m_Sprite == null) 
        {        
            m_Sprite = gameObject.GetComponent<UITexture>();
        }

        stCharacterBasic xCharInfo;

        if (DataManager.GetBasicCharacter(strCharKey, out xCharInfo) == false)
        {
            DataManager.DebugLogWarning("CharacterBasic not founds. = " + strCharKey);
            return;
        }

        stFaceAlpha alpha;

        DataManager.GetFaceAlphaData(xCharInfo.strIcon, out alpha);

		Material mat = new Material(Resources.Load("NGUIPrefabs/NGUI_MAT_Face01", typeof(Material)) as Material);
		
		mat.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(alpha.m_strFaceImage));
		mat.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(alpha.m_strAlphaImage));
		mat.SetFloat("_AlphaIndex", (float)alpha.m_nAlphaIndex);
		
		m_Sprite.material = mat;
		m_Sprite.mainTexture = null;
    }
}
