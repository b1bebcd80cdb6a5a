/*
 * Loads the Main scene once: the first TouchStart shows the loading object and starts an async
 * load with activation held off. SceneChange rechecks every 0.5 seconds.
 */
using UnityEngine;
using System.Numerics;
using System.Collections;

public class StartBtn : Token {

	public void TouchStart() {
		
		if (_isInitilized) return;
		_isInitilized = true;
		
		var loadingObj = transform.parent.transform.FindChild("loading").gameObject;
		loadingObj.SetActive(true);
		
		AudioManager.Instance.PlaySE(NameDefines.MENU_SELECT_SE);
		
		m_AsyncOpe = Application.LoadLevelAsync("Main");

		m_AsyncOpe.allowSceneActivation = false;

		StartCoroutine(SceneChange());
	}
	
	IEnumerator SceneChange()
	{
		// Progress stops at 0.9 while activation is off, so 0.9 means the load is ready.
		if (!m_sceneChanged && m_AsyncOpe.progress >= 0.9f)
		{
			m_AsyncOpe.allowSceneActivation = true;
			m_sceneChanged = true;
			yield break;
		}
		
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(SceneChange());
	}

	AsyncOperation m_AsyncOpe;
	bool m_sceneChanged;
	bool _isInitilized;
}
