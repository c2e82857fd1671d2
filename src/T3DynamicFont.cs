/*
 * Builds a mesh of one quad per character from a Unity dynamic Font. Commit registers the
 * component in a static list keyed by font name and calls PrintText. PrintText optionally strips
 * colour tags, asks the font to rasterise the needed characters, measures the text, then lays out
 * quads line by line with alignment and pivot offsets. It adds shadow or outline copies and writes
 * the mesh. The registry lets OnFontChanged, run when a character request rebuilds the font
 * texture, re-commit every component sharing that font so their UVs match the new texture.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))] 
[RequireComponent(typeof(MeshFilter))]
public class T3DynamicFont : MonoBehaviour {

	/// <summary>
	/// Each character request to the font includes this set along with the text, so these common
	/// ASCII glyphs stay in the texture.
	/// </summary>
	const string charDic = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789`~!@#$%^&*()_+|-=[]{};':,./<>?\"\\";
	
	[SerializeField] public Font _font = null;
	
	[SerializeField] public Color _topColor = Color.white;
	[SerializeField] public Color _botColor = Color.white;

	[SerializeField] [Range(-1, 1)] public float _kerning = 0.0f;											// 자간 
	[Range(12, 300)] [SerializeField] public int _fontSize = 24;											// 폰트 크기
	[Range(-10, 100)] [SerializeField] public int _wordSpacing;												// 글자 간격 
	[Range(-10, 100)] [SerializeField] public int _lineSpacing;												// 줄 간격 
	[SerializeField] public Vector2 _dynamicOffset = Vector2.zero;											// 외곽선/그림자 거리

	[SerializeField] public int _outlineSize = 1;															// 외곽선 두께								
	[SerializeField] public Color _outlineColor = Color.white;												// 외곽선 색	
	
	[SerializeField] private string _text = string.Empty;													// 텍스트 
	
	[SerializeField] public bool _useTag = false;															// 태그 사용 
	[SerializeField] public FontStyle _fontStyle = FontStyle.Normal;										// 폰트 스타일
	
	[SerializeField] public AlignAnchor _alignType = AlignAnchor.Center;									// 정렬 타입

	[SerializeField] public Effect _effectType = Effect.None;												// 효과 추가
	
	public bool _bUseBuffer = false;																		// 전체 텍스트 버퍼 사용 유무
	/// <summary>
	/// Baseline term set by RecalculateDynamicOffset; PrintText subtracts it from each glyph's yMax
	/// and GetPivotOffset divides it by the reference glyph's yMax.
	/// </summary>
	private float _dynamicYMinOffset = 0.0f;																// Y옵셋
	private Vector2 _printedSize = new Vector2();															// 출력되는 텍스트 크기
	private MeshFilter _meshFilter;
	private Mesh _mesh = null;
	private string _fontName;
	private static Shader _shader = null;
	/// <summary>
	/// Filled by PrintText: fontSize + lineSpacing per newline plus one fontSize for the last line,
	/// e.g. fontSize 24, lineSpacing 4, two newlines gives 28 + 28 + 24 = 80.
	/// </summary>
	private float _totalHeight = 0.0f;																		// 총합
	private int _oldFontSize = 0;
	
	string _parsedText = string.Empty;
	
	private List<Vector3> _verts = new List<Vector3>();
	private List<Vector2> _uvs = new List<Vector2>();
	private List<Color32> _colors = new List<Color32>();
	/// <summary>
	/// Per-vertex colours in the quad's vertex order: the first two get _botColor, the last two
	/// _topColor.
	/// </summary>
	private Color32[] _colors32 = new Color32[4];
	
	private string _stringBuffer = string.Empty;
	public string strDic = string.Empty;

	
	public enum AlignAnchor {
		Left_T, Top, Right_T,
		Left_C, Center, Right_C,
		Left_B, Bottom, Right_B		
	}
	
	public enum Effect {
		None,
		Shadow,
		Outline,
	}
	
	public class STFont
	{
		public List<T3DynamicFont> lstObj = new List<T3DynamicFont>();
	}	
	/// <summary>
	/// Static and shared by all instances; each entry lists the components currently drawing with
	/// that font name, so OnFontChanged can re-commit all of them.
	/// </summary>
	private static Dictionary<string, STFont> dicFontList = new Dictionary<string, STFont>();
	
	public string Text
	{
		// With _bUseBuffer, every assignment appends to _stringBuffer, repeated text included, so
		// the buffer only grows until ClearStringBuffer.
		set {
			_text = value;
			if(_bUseBuffer)
				_stringBuffer += _text;
		}
		get {
			return _text;
		}
	}
	
	public void ClearStringBuffer() { _stringBuffer = string.Empty; }

	public string m_strText { get { return Text; } set { Text = value; } }

	// One colour for the letters (top and bottom alike), and the colour of the outline or shadow.
	public Color colorFont { get { return _topColor; } set { _topColor = value; _botColor = value; } }
	public Color colorOutline { get { return _outlineColor; } set { _outlineColor = value; } }
	public Color colorShadow { get { return _outlineColor; } set { _outlineColor = value; } }

	/// <summary>
	/// Forces FontStyle.Normal over any serialized style and needs _font assigned, since ChangeFont
	/// reads _font.material; empty text leaves the mesh unbuilt until Commit.
	/// </summary>
	void Awake() {
		_meshFilter = GetComponent<MeshFilter>();
		_fontStyle = FontStyle.Normal;
		ChangeFont();
			
		if(_font.material != renderer.sharedMaterial)
		{
			renderer.sharedMaterial = _font.material;
		}
		
		if( _text != null && _text.Length > 0 ) {
			Commit();
		}
	}
	
	/// <summary>
	/// Leaves this font's registry list (FindData creates the entry if the name is new) and clears
	/// this instance's buffer when the last user leaves. The DontSave mesh from CreateMesh is
	/// destroyed here, since Unity does not unload it with the scene.
	/// </summary>
	void OnDestroy()
	{
		STFont font = FindData();
		int removeIndex = -1;
		for(int i = 0 ; i < font.lstObj.Count ; i++ )
		{
			if(this == font.lstObj[i])
			{
				removeIndex = i;
				break;
			}
		}
		
		if(removeIndex >= 0)
		{
			font.lstObj.RemoveAt(removeIndex);
			if(font.lstObj.Count == 0)
				ClearStringBuffer();
		}
		
		if(_mesh != null)
		{
			DestroyImmediate(_mesh);
			_mesh = null;
		}
	}
	
	
	/// <summary>
	/// Points the renderer's shared material at the font material, then swaps that material's
	/// shader for the dynamic font shader, looked up once and cached in the static _shader; being
	/// shared, the change reaches every renderer using that material.
	/// </summary>
	public void ChangeFont()
	{
		if(_font.material != renderer.sharedMaterial)
		{
			renderer.sharedMaterial = _font.material;
		}	
		
		if ( null == _shader ) {
			_shader = Shader.Find( "TELMELIX/Dynamic Font" );
		}
		
		if( renderer.sharedMaterial.shader != _shader ) {
			renderer.sharedMaterial.shader = _shader;
		}
	}
	
	public void SetText(string strText)
	{
		Text = strText;
		Commit();
	}
	
	/// <summary>
	/// A null _font returns without touching the mesh. If the font asset changed since the last
	/// commit, this first leaves the old name's list; it then joins the current list once, the loop
	/// preventing duplicates, and rebuilds via PrintText.
	/// </summary>
	public void Commit() {
		if(_font == null)
			return;
		
		STFont font = null;
		if(_fontName != _font.name) 
		{
			if(_fontName != null && dicFontList.ContainsKey(_fontName))
			{
				font = dicFontList[_fontName];
				int removeIndex = -1;
				for(int i = 0 ; i < font.lstObj.Count ; i++ )
				{
					if(this == font.lstObj[i])
					{
						removeIndex = i;
						break;
					}
				}
				
				if(removeIndex >= 0)
				{
					font.lstObj.RemoveAt(removeIndex);
					if(font.lstObj.Count == 0)
						ClearStringBuffer();
				}
			}
			_fontName = _font.name;
		}

		font = FindData();
		
		T3DynamicFont obj = null;
		for(int i = 0 ; i < font.lstObj.Count ; i++ )
		{
			if(this == font.lstObj[i])
			{
				obj = font.lstObj[i];
				break;
			}
		}
		
		if(null == obj)
		{
			font.lstObj.Add(this);
		}
		
		PrintText();
	}
	
	/// <summary>
	/// Get-or-create: the first lookup for a font name adds an empty STFont entry.
	/// </summary>
	public STFont FindData()
	{
		STFont font = null;
		if(dicFontList.ContainsKey(_font.name) == false)
		{
			font = new STFont();
			dicFontList.Add(_font.name, font);
		}
		else
		{
			font = dicFontList[_font.name];
		}
		
		return font;
	}

	/// <summary>
	/// A _fontSize of 0 falls back to the first glyph's size, or 10 if the font has none. The
	/// callback is attached only around the request, so a rebuild it triggers runs OnFontChanged
	/// for every component on this font.
	/// </summary>
	private void UpdateFont() {
		if(_fontSize == 0) {
			_fontSize = _font.characterInfo.Length > 0 ? _font.characterInfo[0].size : 10;
		}
	
		_font.textureRebuildCallback = new Font.FontTextureRebuildCallback(OnFontChanged);
		_font.RequestCharactersInTexture(charDic + _text, _fontSize, _fontStyle);
		_font.textureRebuildCallback = null;
	}

	private void CreateMesh() { 
		if (null != _meshFilter) {
			// Four vertices and six indices (two triangles) per glyph: (Count/2)*3 equals
			// Count/4*6, e.g. 3 glyphs give 12 vertices and 18 indices.
			int numIndex = (_verts.Count >> 1) * 3;
			int[] index = new int[numIndex];
			int i = 0;
			for( int idx = 0; idx < _verts.Count; idx += 4 ) {
				index[i++] = idx;
				index[i++] = idx + 1;
				index[i++] = idx + 2;
				index[i++] = idx + 2;
				index[i++] = idx + 3;
				index[i++] = idx;
			}
			
			if(null == _mesh)
				_mesh = new Mesh();
			else 
				_mesh.Clear();
			
			_mesh.hideFlags = HideFlags.DontSave;
			
			_mesh.vertices = _verts.ToArray();
			_mesh.uv = _uvs.ToArray();
			_mesh.colors32 = _colors.ToArray();
			_mesh.triangles = index;
			
			_mesh.RecalculateBounds();
			_meshFilter.mesh = _mesh;
		}
	}

	// 정렬 
	void Align(int vertIndex, int lineCount, int lineLimit) {
		int yOffset = _fontSize;
		if(yOffset > 0) {
			float xOffset = 0.0f;
			
			switch(_alignType) {
			case AlignAnchor.Top:
			case AlignAnchor.Center:
			case AlignAnchor.Bottom:
				xOffset = Mathf.RoundToInt(lineLimit - lineCount * _fontSize/2);
				if(xOffset < 0)
					xOffset = 0;
				xOffset /= _fontSize;
				break;
			default:
				xOffset = Mathf.RoundToInt((lineLimit - lineCount * _fontSize/2) * 2);
				if(xOffset < 0)
					xOffset = 0;
				xOffset /= _fontSize;
				break;
			}			
			
			for( int j = vertIndex; j < _verts.Count; ++j ) {
				Vector3 v = _verts[j];
				v.x += xOffset;
				_verts[j] = v;
			}
		}
	}

	
	/// <summary>
	/// Uses PrintText's advance rule: each found glyph adds _wordSpacing + width +
	/// round(fontSize*kerning/2); control characters other than newline add nothing. Each newline
	/// adds fontSize + lineSpacing to y, and a positive size halves the result. Example: two lines,
	/// widest 200, size 24, spacing 0 gives (100, 24).
	/// </summary>
	Vector2 CalculatePrintedSize() {
		Vector2 result = Vector2.zero;
		
		int length = 0;
		if(_parsedText != null)
			length = _parsedText.Length;
		
		int maxLineWidth = 0;
		int lineWidth = 0;
		int yCount = 0;
		int tmpFontSize = _fontSize;
		int kernFontSize = _fontSize + _lineSpacing;
		for( int i = 0; i < length; ++i ) {
			char c = _parsedText[i];
			
			if( c == '\n' ) {
				if(lineWidth > maxLineWidth)
					maxLineWidth = lineWidth;
				
				lineWidth = 0;
				yCount += kernFontSize;
				continue;
			}
			else if( c < ' ' ) {
				continue;
			}
			
			CharacterInfo ch;
			if( _font.GetCharacterInfo( c, out ch, _fontSize, _fontStyle ) ) {
				lineWidth += (int)(_wordSpacing+ch.width ) + Mathf.RoundToInt(_fontSize * _kerning * 0.5f);
			}
		}
		
		float align = 0.0f;
		if(tmpFontSize > 0)
			align = 0.5f;
		else
			align = 1.0f;
		
		if(lineWidth > maxLineWidth)
			result.x = align * lineWidth;
		else
			result.x = align * maxLineWidth;
		
		result.y = align * (yCount + kernFontSize);		
		return result;
	}

	//Pivot에 대한 오프셋을 계산하여 리턴한다.
	private Vector2 GetPivotOffset( ref Vector2 vPrintedSize, CharacterInfo ch ) {

		// Vertical term is _fontSize*0.65 divided by (_dynamicYMinOffset / ch.vert.yMax);
		// PrintText passes the glyph info of 'a' and doubles the result. x is 0, half or the full
		// printed width for left, centre and right anchors; y subtracts 0, half or the full height
		// for top, centre and bottom, with Center in the default branch.
		float yOffset = _fontSize * 0.65f / (_dynamicYMinOffset/ch.vert.yMax);

		switch(_alignType) {
		//Left Top 
		case AlignAnchor.Left_T:
			return new Vector2( 0, yOffset);
			
		//Left Center
		case AlignAnchor.Left_C:
			return new Vector2( 0, -vPrintedSize.y/2 + yOffset);
		//Left Bottom
		case AlignAnchor.Left_B:
			return new Vector2( 0, -vPrintedSize.y + yOffset);
	
		//Center Top
		case AlignAnchor.Top:
			return new Vector2( vPrintedSize.x/2, yOffset);
		
		// Center Center
		default:
			return new Vector2( vPrintedSize.x/2, -vPrintedSize.y/2 + yOffset);
		//Center Bottom
		case AlignAnchor.Bottom:
			return new Vector2( vPrintedSize.x/2, -vPrintedSize.y + yOffset);
			
		//Right Top	
		case AlignAnchor.Right_T:
			return new Vector2( vPrintedSize.x, yOffset);
		//Right Center
		case AlignAnchor.Right_C:
			return new Vector2( vPrintedSize.x,  -vPrintedSize.y/2 + yOffset);
		//Right Bottom
		case AlignAnchor.Right_B:
			return new Vector2( vPrintedSize.x, -vPrintedSize.y + yOffset);
		}
	}

	/// <summary>
	/// Does nothing once _dynamicYMinOffset is infinite. After a size change it requests charDic
	/// plus the buffered text at the new size and remembers the size. The new value is _fontSize
	/// plus yMax of the newly constructed ch, and true is returned only when the stored value
	/// changes.
	/// </summary>
	public bool RecalculateDynamicOffset() {
		
		if(!float.IsInfinity(_dynamicYMinOffset))
		{
			CharacterInfo ch = new CharacterInfo();
			
			//각종 이벤트에 의거 폰트사이즈가 바뀌었을때..
			if(_oldFontSize != _fontSize)
			{
				_font.textureRebuildCallback = new Font.FontTextureRebuildCallback(OnFontChanged);
				_font.RequestCharactersInTexture(charDic + _stringBuffer, _fontSize, _fontStyle);		
				_font.textureRebuildCallback = null;
				
				_oldFontSize = _fontSize;
			}			
			
			float newValue = (float) (_fontSize + ch.vert.yMax);
			if(!object.Equals(_dynamicYMinOffset, newValue)) {
				_dynamicYMinOffset = (float) (_fontSize + ch.vert.yMax);
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// A texture rebuild moves glyph UVs, so this re-requests the characters and re-commits every
	/// component registered under this font name.
	/// </summary>
	private void OnFontChanged() {
		_font.RequestCharactersInTexture(charDic + _stringBuffer, _fontSize, _fontStyle);
		
		if(dicFontList.ContainsKey(_font.name))
		{
			STFont font = dicFontList[_font.name];
			for( int i = 0 ; i < font.lstObj.Count ; ++i )
				font.lstObj[i].Commit();
		}
	}
	
	/// <summary>
	/// CalculatePrintedSize halves the width, so this doubles it after adding _wordSpacing and
	/// applies local x scale, e.g. 100, spacing 0, scale 1 gives 200.
	/// </summary>
	public int GetLineWidth() {
		return (int)((_printedSize.x+_wordSpacing) * transform.localScale.x * 2);
	}
	
	public int GetLineHeight() {
		return (int)_totalHeight;
	}
	
	/// <summary>
	/// Eight hex digits are read as RRGGBBAA, any other length as RRGGBB with alpha 255; "FF000080"
	/// gives (255,0,0,128). Non-hex input makes uint.Parse throw.
	/// </summary>
	private Color32 GetColor32( string in_rhs ) {
		uint uCode = uint.Parse(in_rhs, System.Globalization.NumberStyles.HexNumber);
		
		if( in_rhs.Length == 8 ) {
			byte r = (byte)((uCode>>24)&0xFF);
			byte g = (byte)((uCode>>16)&0xFF);
			byte b = (byte)((uCode>>8)&0xFF);
			byte a = (byte)((uCode>>0)&0xFF);
			return new Color32(r,g,b,a);
		}
		else {
			byte r = (byte)((uCode>>16)&0xFF);
			byte g = (byte)((uCode>>8)&0xFF);
			byte b = (byte)((uCode>>0)&0xFF);
			return new Color32(r,g,b,255);
		}
	}
	
	/// <summary>
	/// Character range [_start, _end] in the stripped text, plus four corner colours.
	/// </summary>
	public class STTag
	{
		public int _start;
		public int _end;
		public Color32[] _colors = new Color32[4];
	}
	
	List<STTag> _tag = new List<STTag>();
	
	/// <summary>
	/// Handles tags shaped &lt;x:value&gt;...; the opening tag is removed, and the next '&lt;' is
	/// taken as a four-character closing tag and removed too. Only three '&lt;' are examined. A 'c'
	/// tag reads value as a hex colour, while 'b' keeps default colours. Example:
	/// "&lt;c:FF0000&gt;hi&lt;/c&gt;" becomes "hi" with a tag covering 0 to 1.
	/// </summary>
	private string ParseTag(string text) {
		int nIndex = 0;
		int nStart = 0;
		string _text = text;
		_tag.Clear();
		
		int find = 0;
		while( true ) {
			++find;
			
			if( find == 4 ) {
				break;
			}
			
			nIndex = _text.IndexOf('<',nStart);
			
			if( nIndex == -1 ) {
				break;
			}
			
			// Reads two characters after '<'; a '<' within the last two characters ends the parsing.
			if( nIndex + 2 >= _text.Length ) {
				break;
			}
			char c = _text.ToCharArray()[nIndex+1];
			char c2 = _text.ToCharArray()[nIndex+2];
			
			if(c2 == ':') {
				nStart = _text.IndexOf('>',nIndex);
				string str = _text.Substring(nIndex + 3, nStart - (nIndex +3));
				nStart = nStart + 1;
				
				_text = _text.Remove(nIndex,nStart-nIndex);
				STTag tag = new STTag();
				_tag.Add(tag);
				
				tag._start = nIndex;
				
				switch(c) {
				case 'b':
					break;
				
				case 'c':
					Color32 color = GetColor32(str);
					
					for(int i = 0 ; i < 4 ; i++)
						tag._colors[i] = color;
					
					break;
				}
				
				nStart = _text.IndexOf('<',nIndex);
				// Four characters is the length of a closing tag such as </c>.
				_text = _text.Remove(nStart,4);
				tag._end = nStart-1;
				nStart = nStart-1;
			}
			else
			{
				nStart = nIndex +1;
			}	
		}
		
		return _text;
	}
	
	/// <summary>
	/// Rebuilds the vertex, UV and colour lists from scratch. Tags are stripped first so
	/// measurement and tag ranges share indices, and characters are requested before any
	/// GetCharacterInfo call.
	/// </summary>
	public void PrintText() {

		if(_useTag)
			_parsedText = ParseTag(_text);
		else
			_parsedText = _text;

		RecalculateDynamicOffset();
		UpdateFont();
		_verts.Clear();
		_uvs.Clear();
		_colors.Clear();

		CharacterInfo chRef;
		_font.GetCharacterInfo('a', out chRef, _fontSize, _fontStyle);
		int fontInterval = _fontSize;

		
		_printedSize = CalculatePrintedSize();
		// Half-width printed size times fontSize, passed to Align as each line's limit.
		int calAlign = Mathf.RoundToInt(_printedSize.x * _fontSize);
		int heightInterval = fontInterval + _lineSpacing;
		
		Vector2 scaleMultiplier = Vector2.one;
		Vector3 topLeft = Vector3.zero;
		Vector3 bottomRight = Vector3.zero;
				
		int lineBegVertIndex = _verts.Count;
		int lineCount = 0;
		int lineWidth = 0;
		_totalHeight = 0;
		
		
		int lastTagIndex = 0;
		
		Vector2 pivotOffset = GetPivotOffset( ref _printedSize, chRef ) *2;

		_colors32[0] = _botColor;
		_colors32[1] = _botColor;
		_colors32[2] = _topColor;
		_colors32[3] = _topColor;
				
		for( int i = 0; i < _parsedText.Length; ++i ) {
			char c = _parsedText[i];
			
			if( c == '\n' ) {
				if(lineWidth > lineCount) {
					lineCount = lineWidth;
				}
				
				// Non-left anchors align each finished line separately, starting at that line's
				// first vertex.
				if(_alignType != AlignAnchor.Left_T && _alignType != AlignAnchor.Left_C && _alignType != AlignAnchor.Left_B)
				{
					Align(lineBegVertIndex, lineWidth, calAlign);
					lineBegVertIndex = _verts.Count;
				}
				
				lineWidth = 0;
				_totalHeight += heightInterval;
				continue;
			} 
			else if( c < ' ' ) {
				continue;
			}
			
			CharacterInfo ch;
			if( !_font.GetCharacterInfo(_parsedText[i], out ch, _fontSize, _fontStyle ) ) {
				continue;
			}
			
			topLeft.x = ( scaleMultiplier.x * ( lineWidth + ch.vert.xMin ) );
			// Each line moves down by the accumulated _totalHeight; the glyph top is its yMax
			// taken relative to _dynamicYMinOffset.
			topLeft.y = -scaleMultiplier.y * (float)(_totalHeight -(ch.vert.yMax -_dynamicYMinOffset) );
			
			bottomRight.x = topLeft.x + ( scaleMultiplier.x * ch.vert.width );
			bottomRight.y = topLeft.y - ( scaleMultiplier.y * ch.vert.height );
			
			// Same advance formula as CalculatePrintedSize, so measured and laid-out widths agree.
			lineWidth += _wordSpacing + (int)ch.width + Mathf.RoundToInt(_fontSize * _kerning * 0.5f);
			{		
				_verts.Add( new Vector3( bottomRight.x - pivotOffset.x, topLeft.y - pivotOffset.y ) );
				_verts.Add( new Vector3( topLeft.x - pivotOffset.x, topLeft.y - pivotOffset.y ) );
				_verts.Add( new Vector3( topLeft.x - pivotOffset.x, bottomRight.y - pivotOffset.y ) );
				_verts.Add( new Vector3( bottomRight.x - pivotOffset.x, bottomRight.y - pivotOffset.y ) );				

				if( ch.flipped ) {
					_uvs.Add( new Vector2( ch.uv.xMin, ch.uv.yMax ) );
					_uvs.Add( new Vector2( ch.uv.xMin, ch.uv.yMin ) );
					_uvs.Add( new Vector2( ch.uv.xMax, ch.uv.yMin ) );
					_uvs.Add( new Vector2( ch.uv.xMax, ch.uv.yMax ) );
				} else {
					_uvs.Add( new Vector2( ch.uv.xMax, ch.uv.yMin ) );
					_uvs.Add( new Vector2( ch.uv.xMin, ch.uv.yMin ) );
					_uvs.Add( new Vector2( ch.uv.xMin, ch.uv.yMax ) );
					_uvs.Add( new Vector2( ch.uv.xMax, ch.uv.yMax ) );
				}
				
				// A glyph at index i takes a tag's colours when i lies in [_start, _end]; the
				// search resumes at the last matching tag, since ParseTag adds tags in text order.
				if(_useTag) {
					bool use = false;
					for(int j = lastTagIndex ; j < _tag.Count ; j++) {
					
						STTag tag = _tag[j];
						
						if(tag._start <= i && tag._end >= i)
						{
							use = true;
							lastTagIndex = j;							
							_colors.AddRange(tag._colors);
							break;
						}
					}
					
					if(false == use)
					{
						_colors.AddRange(_colors32);
					}
					
				} else {
					_colors.AddRange(_colors32);
				}
				
			}
		}
		
		// The last line adds one fontSize without line spacing.
		_totalHeight += fontInterval;
		
		// The final line has no trailing newline, so it is aligned here if it produced any
		// vertices.
		if( (_alignType != AlignAnchor.Left_T && _alignType != AlignAnchor.Left_C && _alignType != AlignAnchor.Left_B) && lineBegVertIndex < _verts.Count) {
			Align(lineBegVertIndex, lineWidth, calAlign);
			lineBegVertIndex = _verts.Count;
		}
		
		int startIndex = 0;
		int endIndex = _verts.Count;
		
		switch(_effectType)
		{
		case Effect.Shadow:
			
			// ApplyShadow appends unchanged copies of the glyph quads and turns the originals into
			// the offset, _outlineColor-tinted shadow.
			ApplyShadow( ref _verts, ref _uvs, ref _colors, startIndex, endIndex, _dynamicOffset.x, _dynamicOffset.y);
			
			break;
		case Effect.Outline:
			
			// Each pass copies the block appended by the previous pass, then shifts and tints that
			// block by one neighbour offset times _outlineSize. This leaves eight outline blocks,
			// and the last appended block keeps the text's position and colour.
			for(int i = 0 ; i < 8 ; i++)
			{
				 int x = _around[i,0];
				 int y = _around[i,1];
				
				ApplyShadow( ref _verts, ref _uvs, ref _colors, startIndex, endIndex, x*_outlineSize, y*_outlineSize);
				startIndex = endIndex;
				endIndex = _verts.Count;
			}
			
			break;
		}
		
		CreateMesh();
	}
	
	/// <summary>
	/// Eight unit offsets: the four diagonals, then the four axis directions.
	/// </summary>
	int[,] _around = new int[,] { { 1, -1 }, { -1, -1 }, { -1, 1 }, { 1, 1 }, { 1, 0 }, { 0, 1 }, { -1, 0 }, { 0, -1 } };

	
	/// <summary>
	/// For each index in [start, end), appends an unchanged copy of the vertex, UV and colour, then
	/// moves the original by (x, y) and paints it _outlineColor; the lists grow only past end, so
	/// the bound stays valid. One glyph (0 to 4) ends with 8 vertices, the first 4 offset.
	/// </summary>
	void ApplyShadow( ref List<Vector3> verts, ref List<Vector2> uvs, ref List<Color32> colors, int start, int end, float x, float y)
	{
		Color32 _effectColor = _outlineColor;
		
		for( int i = start; i < end; ++i ) {
			verts.Add(verts[i]);
			uvs.Add(uvs[i]);
			
			colors.Add(colors[i]);
			Vector3 v =  verts[i];
			v.x = v.x + x;
			v.y = v.y + y;
			verts[i] = v;
			
			colors[i] = _effectColor;
		}
	}
}
