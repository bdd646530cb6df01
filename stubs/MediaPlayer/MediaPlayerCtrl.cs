// Stand-in for the video player plug-in: opens the MP4 named by m_strFileName, reads its duration
// from the mvhd box and moves the position with game time. It decodes and draws nothing.
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Play reads the named file, Duration walks MP4 boxes into moov to read mvhd's timescale and
/// duration in milliseconds, and Update moves the position with game time. A file without mvhd
/// gives duration 0, so it ends, or loops, on the first Update.
/// </summary>
public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

    public string m_strFileName;
    public GameObject[] m_TargetMaterial;
    public bool m_bLoop;
    public float volume = 1;
    MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    float position;
    int duration;

    public void Play()
    {
        if (state == MEDIAPLAYER_STATE.PAUSED)
        {
            state = MEDIAPLAYER_STATE.PLAYING;
            return;
        }
        string path = m_strFileName.Replace("file://", "");
        if (!File.Exists(path))
        {
            state = MEDIAPLAYER_STATE.ERROR;
            return;
        }
        byte[] file = File.ReadAllBytes(path);
        duration = Duration(file, 0, file.Length);
        position = 0;
        state = MEDIAPLAYER_STATE.PLAYING;
    }

    /// <summary>Milliseconds from moov/mvhd: timescale and duration, 32-bit in version 0, 64-bit in version 1.</summary>
    static int Duration(byte[] b, int start, int end)
    {
        for (int i = start; i + 8 <= end;)
        {
            long size = Number(b, i, 4);
            string type = Encoding.ASCII.GetString(b, i + 4, 4);
            if (size < 8 || i + size > end) break;
            if (type == "moov") return Duration(b, i + 8, i + (int)size);
            if (type == "mvhd")
            {
                bool wide = b[i + 8] == 1;
                long timescale = Number(b, i + (wide ? 28 : 20), 4);
                return timescale == 0 ? 0 : (int)(Number(b, i + (wide ? 32 : 24), wide ? 8 : 4) * 1000 / timescale);
            }
            i += (int)size;
        }
        return 0;
    }

    static long Number(byte[] b, int at, int length)
    {
        long n = 0;
        for (int k = 0; k < length && at + k < b.Length; k++) n = n << 8 | b[at + k];
        return n;
    }

    void Update()
    {
        if (state != MEDIAPLAYER_STATE.PLAYING) return;
        position += Time.deltaTime * 1000;
        if (position < duration) return;
        if (m_bLoop) position = 0;
        else
        {
            position = duration;
            state = MEDIAPLAYER_STATE.END;
        }
    }

    public void Pause()
    {
        if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
    }

    public void Stop()
    {
        state = MEDIAPLAYER_STATE.STOPPED;
        position = 0;
    }

    public void SetVolume(float fVolume) => volume = fVolume;
    public void SetLooping(bool bLoop) => m_bLoop = bLoop;
    public MEDIAPLAYER_STATE GetCurrentState() => state;
    public int GetSeekPosition() => (int)position;
    public int GetDuration() => duration;
}
