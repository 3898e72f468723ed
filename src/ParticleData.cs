/*
 * Describes one sprite particle's timed animation and carries its own running clock. Each
 * UpdateParticle call adds the frame's delta time. For each channel (move, rotate, scale, alpha),
 * GetState then classifies it as waiting, active or done from its delay and the shared finish
 * time. Only active channels change the target's local transform or its SpriteRenderer alpha.
 * ResetDefalt puts the target back at its start position with zero alpha, but it leaves time
 * unchanged.
 */
using UnityEngine;

[System.Serializable]
public class ParticleData
{
    public float time;
    public float finish;

    public bool moveFlag;
    public bool rotFlag;
    public bool scaleFlag;
    public bool alphaFlag;

    public Vector3 moveStartVector = Vector3.zero;
    public Vector3 moveFinishVector = Vector3.zero;
    public Vector3 rotStartAngle = Vector3.zero;
    public Vector3 rotFinishAngle = Vector3.zero;

    public float moveDelay;
    public float moveFinish;
    public float moveAngle;

    public float moveRange;
    public AnimationCurve moveEasing;
    public AnimationCurve moveDirEasing;
    public float moveDistance;

    public float rotDelay;
    public float rotFinish;
    public AnimationCurve rotEasing;

    public float scaleDelay;
    public AnimationCurve scaleEasing;

    public float alphaDelay;
    public float alphaFadeIn = 0.2f;
    public float alphaFadeOut = 0.8f;

    /// <summary>
    /// Grace period after finish during which a channel still counts as active. For example, with
    /// finish 1 and delay 0.5, a channel is active for time in (0.5, 1.6].
    /// </summary>
    public static float OFFSET = 0.1f;

    public Vector3 workVec;

    /// <summary>
    /// Advances the shared clock by Time.deltaTime. The target must carry a SpriteRenderer.
    /// Returns true once every phase has passed its finish time.
    /// </summary>
    public bool UpdateParticle(Transform _target)
    {
        time += Time.deltaTime;
        var moveState = this.GetState(moveDelay, moveFlag);
        if (moveState == 1)
        {
            this.MoveUpdate(_target);
        }
        var rotState = this.GetState(rotDelay, rotFlag);
        if (rotState == 1)
        {
            this.RotUpdate(_target);
        }
        var scaleState = this.GetState(scaleDelay, scaleFlag);
        if (scaleState == 1)
        {
            this.ScaleUpdate(_target);
        }
        var alphaState = this.GetState(alphaDelay, alphaFlag);
        // While alpha is waiting, the sprite is forced fully transparent. The other channels leave
        // the target untouched while they wait.
        if (alphaState == 0)
        {
            var c = _target.GetComponent<SpriteRenderer>().color;
            c.a = 0;
            _target.GetComponent<SpriteRenderer>().color = c;
        }
        else if (alphaState == 1)
        {
            this.AlphaUpdate(_target);
        }
        // A disabled channel reports state 2, so a particle with every flag off finishes on its
        // first update.
        return moveState == 2 && rotState == 2 && scaleState == 2 && alphaState == 2;
    }

    public void ResetDefalt(Transform _target)
    {
        _target.localPosition = this.moveStartVector;
        var c = _target.GetComponent<SpriteRenderer>().color;
        c.a = 0;
        _target.GetComponent<SpriteRenderer>().color = c;
    }

    private void MoveUpdate(Transform _target)
    {
        var sub_time = time - moveDelay;
        // Progress is measured against the shared finish, and it can exceed 1 during the OFFSET
        // window.
        var percentage = sub_time / finish;
        if (sub_time < 0)
        {

        }
        else if (sub_time <= finish + OFFSET)
        {
            var dirpercentage = this.moveDirEasing.Evaluate(percentage);
            // Vector3.Lerp clamps its interpolant, so curve values outside [0,1] stop at the start
            // or end vector.
            _target.localPosition = Vector3.Lerp(moveStartVector, moveFinishVector, dirpercentage);
            workVec = _target.localPosition;
            var rangePercentage = this.moveEasing.Evaluate(percentage);
            // Pushes the point outward from each axis by moveRange, scaled by the cosine and sine
            // of the curve value read as radians. Mathf.Sign returns 1 for zero, so a coordinate
            // of exactly 0 is pushed to the positive side.
            workVec.x += Mathf.Sign(workVec.x) * (Mathf.Cos(rangePercentage) * moveRange);
            workVec.y += Mathf.Sign(workVec.y) * (Mathf.Sin(rangePercentage) * moveRange);
            _target.localPosition = workVec;
        }
    }

    private void RotUpdate(Transform _target)
    {
        var sub_time = time - rotDelay;
        var percentage = sub_time / finish;
        if (sub_time < 0)
        {

        }
        else if (sub_time <= this.finish + OFFSET)
        {
            // Interpolates each Euler component separately. The interpolant is clamped, so any
            // time inside the OFFSET window holds rotFinishAngle.
            _target.localEulerAngles = Vector3.Lerp(this.rotStartAngle, this.rotFinishAngle, percentage);
        }
    }

    private void ScaleUpdate(Transform _target)
    {

    }

    private void AlphaUpdate(Transform _target)
    {
        var sub_time = time - alphaDelay;
        float percentage = sub_time / finish;

        // With the defaults 0.2 and 0.8, fadeInRate is 20, so alpha reaches 1 at 5% progress.
        // fadeOutRange is 0.2, so at 90% progress alpha is (0.2 − 0.1) / 0.2 = 0.5, and at 100% it
        // is 0.
        float fadeInRate = (alphaFadeIn * 100);
        float fadeOutRange = (1 - alphaFadeOut);

        float fadeInPercentage = Mathf.Clamp(percentage * fadeInRate, 0, 1);

        float fadeOutPercentage = Mathf.Clamp((fadeOutRange - (percentage - alphaFadeOut)) / fadeOutRange, 0, 1);

        var c = _target.GetComponent<SpriteRenderer>().color;
        if (percentage >= alphaFadeOut)
        {
            c.a = fadeOutPercentage;
        }
        else
        {
            c.a = fadeInPercentage;
        }
        _target.GetComponent<SpriteRenderer>().color = c;
    }

    private int GetState(float _delay, bool _flg)
    {
        // Returns 0 while waiting, 1 while active and 2 when done. A disabled channel always
        // reports done.
        if (!_flg)
        {
            return 2;
        }
        int ret = 0;
        var sub_time = time - _delay;
        // A clock exactly equal to the delay still counts as waiting.
        if (sub_time <= 0)
        {
            ret = 0;
        }
        else if (sub_time <= this.finish + OFFSET)
        {
            ret = 1;
        }
        else
        {
            ret = 2;
        }

        return ret;
    }
}
