/*
 * Bobs the object up and down. It starts from a random phase and amplitude, and on every second
 * fixed step iTween adds a sine-shaped vertical offset.
 */
using UnityEngine;

class AiryObj : MonoBehaviour
{
    public float MaxAmplitude = 3.0f;
    public int MaxFrameCnt = 2000;

    public float Amplitude;
    public int FrameCnt;

    void Start ()
    {
        this.Amplitude = MaxAmplitude * UnityEngine.Random.value;
        this.FrameCnt =(int)(MaxFrameCnt * UnityEngine.Random.value);
    }
 
    void FixedUpdate ()
    {
        this.FrameCnt++;
        if (MaxFrameCnt <= this.FrameCnt)
        {
            this.FrameCnt = 0;
        }   
     
        if (this.FrameCnt % 2 == 0)
        {
            // The phase repeats every 200 frames. FrameCnt 50 gives sin(2π·50/199) ≈ 1, so that
            // step adds about Amplitude.
            var y = Mathf.Sin(Mathf.PI * 2 * (FrameCnt % 200) / 199);
            iTween.MoveAdd(this.gameObject, new Vector3(0, Amplitude * y, 0), 0);
        }
    }
}
