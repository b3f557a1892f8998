/*
 * Records a fixed five-second clip with ShareREC, then plays the newest local video full screen.
 */
using UnityEngine;
using System.Collections;
using cn.sharerec;

public class Test : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void StartREC()
    {
        StartCoroutine(StartREC2());
    }

    IEnumerator StartREC2()
    {
        ShareREC.StartRecorder();
        yield return new WaitForSeconds(5f);
        ShareREC.StopRecorder();
        yield return new WaitForSeconds(0.2f);
        Handheld.PlayFullScreenMovie(getLastVideoPath(), Color.black, FullScreenMovieControlMode.Minimal, FullScreenMovieScalingMode.AspectFit);
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Takes the last listed id as the newest clip, so at least one local video must exist.
    /// </summary>
    string getLastVideoPath()
    {
        long[] videoIds = ShareREC.ListLocalVideos();
        return ShareREC.GetLocalVideoPath(videoIds[videoIds.Length - 1]);
    }
}
