/*
 * Connects a movie reward ad utility to this object and handles its status callbacks. It shows
 * InfoMenu when an ad is ready, and when playback finishes it requests the next ad and hides the
 * menu.
 */
using UnityEngine;
using System.Collections;

public class MovieParam : MonoBehaviour {
	public AdfurikunMovieRewardUtility Movie;
	GameObject menu;
	// Use this for initialization
	void Start () {
		Movie = GameObject.Find ("AdfurikunMovieRewardUtility").GetComponent<AdfurikunMovieRewardUtility>();
		menu = GameObject.Find ("Canvas").transform.FindChild ("InfoMenu").gameObject;
		Debug.Log ("start!!!!!!!!!!!!!!!!!");
		Movie.initializeMovieReward();			//ムービー広告
		// Registers this GameObject as the receiver of MovieRewardCallback.
		Movie.setMovieRewardSrcObject(this.gameObject);
	}
	public void play(){
		Movie.playMovieReward ();
	}
	public void MovieRewardCallback(ArrayList vals)
	{
		// The first element is the status code; codes other than 2 and 5 only log.
		int adfurikunWhat = (int)vals[0];
		switch(adfurikunWhat){
		case 1:{		//準備中
			Debug.Log("あれ準備中");
			break;
		}
		case 0:{		//準備開始
			Debug.Log("準備開始");
			break;
		}
		case 2:{		//準備完了
			menu.SetActive(true);
			Debug.Log("準備完了");
			break;
		}
		case 3:{		//準備失敗
			Debug.Log("準備失敗");
			break;
		}
		case 4:{		//再生開始
			Debug.Log("再生開始");
			break;
		}
		case 5:{		//再生完了
			Movie.reloadMovieReward();
			menu.SetActive(false);
			Debug.Log("再生完了");
			break;
		}
		case 6:{		//再生失敗
			Debug.Log("再生失敗");
			break;
		}            
		default:
			break;
		}
	}
}
