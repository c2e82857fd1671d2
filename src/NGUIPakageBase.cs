/*
 * Shared base for package popups: Awake broadcasts OnLocalize to the children and then calls the
 * subclass's SetPackageImage, while the owning manager and an optional close callback are set
 * afterwards through the two setters.
 */
using UnityEngine;

// package 공통 코드
public abstract class NGUIPakageBase : MonoBehaviour {
	// 패키지 매니져 객체
	protected NGUIPackageManage.OnClickCloseButton onClickClose = null;
	protected NGUIPackageManage packageManage;
	/// <summary>
	/// Both properties return the same packageManage field.
	/// </summary>
	protected NGUIPackageManage m_Owner { get { return packageManage; } }
	protected NGUIPackageManage m_Package { get { return packageManage; } }

	// 이미지 로딩
	protected abstract void SetPackageImage();
	// 닫기 버튼을 눌렀을 때
	public abstract void OnClickClose();

	protected virtual void Awake() {
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		SetPackageImage();
	}

	protected virtual void Start() {
	}

	public void SetPackageManagePopup(NGUIPackageManage ngp) {
		packageManage = ngp;
	}
	public void SetManageCloseCallback(NGUIPackageManage.OnClickCloseButton clickClose) {
		onClickClose = clickClose;
	}


}
