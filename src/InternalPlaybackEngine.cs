/*
 * Replays a list of operations locally against an engine built from the current game progress,
 * then reports the outcome through a callback. Reset must run first, and it builds the engine only
 * when game data is loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BT.GameShared;
using System;

public class InternalPlaybackEngine : MonoBehaviour {
    OperationPlayback m_playback;
    Engine            m_engine;

    public void Reset() {
        if(GameData.Instance.Data != null) {
            // The player is rebuilt from the JSON encoding of the current progress rather than
            // passed in directly.
            string json = JsonUtil.Encode(GameProgress.Current);
            PlayerData player = JsonUtil.Decode<PlayerData>(json);
            m_engine = new Engine(GameData.Instance.Data, player,
                                  new DummyEventHandler(),
                                  new DummyAnalyticsHandler(),
                                  new DummyServerDataHandler());
        }
    }

    public void Play(List<Operation> ops, Action<PostOperationResponse> callback) {
        StartCoroutine(AsyncPlayback(ops, callback));
    }

    IEnumerator AsyncPlayback(List<Operation> ops, Action<PostOperationResponse> callback) {
        // Waiting for the end of the frame means the callback never fires inside the Play call
        // itself.
        yield return new WaitForEndOfFrame();

        m_playback = new OperationPlayback(m_engine, ops);
        bool success = m_playback.Play(false);

        PostOperationResponse response = new PostOperationResponse() {
            epochMilliseconds = TimeUtility.EpochMilliSeconds(),
            info = m_playback.Explanation,
            lastId = m_playback.LastErrorAt,
            operationInfo = m_playback.OperationInfos,
            playerData = m_engine.Player,
            stealTargets = null,
            success        = success
        };
        // The callback runs whether playback succeeded or not, so callers must check the success
        // field.
        callback.Invoke(response);
    }
}
