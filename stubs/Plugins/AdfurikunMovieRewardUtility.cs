// Stand-in of the Adfurikun movie-reward ad SDK: no movie is shown; playing one sends the callbacks that a
// watched movie sends, and a new movie is ready once the played one is reloaded.
using System.Collections;
using UnityEngine;

public class AdfurikunMovieRewardUtility
{
    public enum ADF_MovieStatus { START, PREPARE, FAILED, PLAY_START, PLAY_FINISH, PLAY_FAILED }

    public static readonly AdfurikunMovieRewardUtility instance = new AdfurikunMovieRewardUtility();

    GameObject callbackObject;
    bool prepared = true;

    public void setMovieRewardSrcObject(GameObject obj) => callbackObject = obj;

    public bool isPreparedMovieReward() => prepared;

    public void playMovieReward()
    {
        if (!prepared)
        {
            Send(ADF_MovieStatus.PLAY_FAILED);
            return;
        }
        prepared = false;
        Debug.Log("Adfurikun: movie played");
        Send(ADF_MovieStatus.PLAY_START);
        Send(ADF_MovieStatus.PLAY_FINISH);
    }

    public void reloadMovieReward() => prepared = true;

    void Send(ADF_MovieStatus status)
    {
        if (callbackObject != null) callbackObject.SendMessage("MovieRewardCallback", new ArrayList { (int)status, "movie_reward", string.Empty });
    }
}
