/*
 * Shows points gained as a GAF animation, and switches to a separate combo clip when both points
 * and combo are positive. Init picks a sequence named idle plus a count, and scales and pitches
 * the combo version by that count. It then registers a frame trigger that either destroys the
 * whole pop-up or only disables the points clip. It expects at least two GAFMovieClip children:
 * the first for plain points and the second for combos.
 */
using UnityEngine;
using GAF.Core;
using GAF.Animation.Modifiers;

public class ScoreAnimController : MonoBehaviour
{
    public AudioClip comboSound;

    public void Init(int addPoint, uint combo)
    {
        GAFMovieClip[] clips = GetComponentsInChildren<GAFMovieClip>();
        // Hierarchy order from GetComponentsInChildren decides which clip is which, and fewer than
        // two clips makes the index throw.
        GAFMovieClip pointsClip = clips[0];
        GAFMovieClip comboClip = clips[1];

        // Points and combo add into one count capped at 14. For example, 6 points with combo 5
        // gives 11, and 10 with combo 6 gives 14.
        uint count = (uint)addPoint + combo;
        if (count > 14)
            count = 14;

        if (combo > 0 && addPoint > 0)
        {
            if (count <= 0)
                return;

            // Pitch rises 0.1 per combo step, so combo 3 plays at 1.1.
            SoundManager.Instance.PlaySoundComboWithPitch(comboSound, 0.8f + combo * 0.1f);

            pointsClip.enabled = false;

            comboClip.setSequence("idle" + count, true);
            // The trigger frame is count * 40 - 1, so count 5 fires at frame 199 and then destroys
            // the pop-up.
            comboClip.addTrigger(AnimCompleted, ((count * 40) - 1));
            // Scale grows with the count: about 2.07 at 1 and about 2.94 at 14.
            float scale = 2 + 0.067f * count;
            comboClip.transform.localScale = new Vector3(scale, scale, 1f);
        }
        else
        {
            comboClip.enabled = false;
            // Points from 1 to 10 select idle1 to idle10, with a trigger at 40 frames per point.
            // Any other value, including 0 or more than 10, uses idle11 and frame 440.
            switch (addPoint)
            {
                case 1:
                    pointsClip.setSequence("idle1", true);
                    // With no combo the trigger destroys the pop-up. With a combo but non-positive
                    // points, it only disables the points clip and the object stays.
                    if (combo == 0)
                        pointsClip.addTrigger(AnimCompleted, 40);
                    else
                        pointsClip.addTrigger(EndAnimScore, 40);
                    break;
                case 2:
                    pointsClip.setSequence("idle2", true);
                    if (combo == 0)
                        pointsClip.addTrigger(AnimCompleted, 80);
                    else
                        pointsClip.addTrigger(EndAnimScore, 80);
                    break;
                case 3:
                    pointsClip.setSequence("idle3", true);
                    if (combo == 0)
                        pointsClip.addTrigger(AnimCompleted, 120);
                    else
                        pointsClip.addTrigger(EndAnimScore, 120);
                    break;
                case 4:
                    pointsClip.setSequence("idle4", true);
                    if (combo == 0)
                        pointsClip.addTrigger(AnimCompleted, 160);
                    else
                        pointsClip.addTrigger(EndAnimScore, 160);
                    break;
                case 5:
                    pointsClip.setSequence("idle5", true);
                    if (combo == 0)
                        pointsClip.addTrigger(AnimCompleted, 200);
                    else
                        pointsClip.addTrigger(EndAnimScore, 200);
                    break;
                case 6:
                    pointsClip.setSequence("idle6", true);
                    if (combo == 0)
                        pointsClip.addTrigger(AnimCompleted, 240);
                    else
                        pointsClip.addTrigger(EndAnimScore, 240);
                    break;
                case 7:
                    pointsClip.setSequence("idle7", true);
                    if (combo == 0)
                        pointsClip.addTrigger(AnimCompleted, 280);
                    else
                        pointsClip.addTrigger(EndAnimScore, 280);
                    break;
                case 8:
                    pointsClip.setSequence("idle8", true);
                    if (combo == 0)
                        pointsClip.addTrigger(AnimCompleted, 320);
                    else
                        pointsClip.addTrigger(EndAnimScore, 320);
                    break;
                case 9:
                    pointsClip.setSequence("idle9", true);
                    if (combo == 0)
                        pointsClip.addTrigger(AnimCompleted, 360);
                    else
                        pointsClip.addTrigger(EndAnimScore, 360);
                    break;
                case 10:
                    pointsClip.setSequence("idle10", true);
                    if (combo == 0)
                        pointsClip.addTrigger(AnimCompleted, 400);
                    else
                        pointsClip.addTrigger(EndAnimScore, 400);
                    break;
                default:
                    pointsClip.setSequence("idle11", true);
                    if (combo == 0)
                        pointsClip.addTrigger(AnimCompleted, 440);
                    else
                        pointsClip.addTrigger(EndAnimScore, 440);
                    break;
            }
        }
    }

    private void EndAnimScore(GAFInternal.Core.GAFBaseClip clip)
    {
        // Only the clip that fired is disabled; the GameObject and the other clip remain.
        clip.enabled = false;
    }

    private void AnimCompleted(GAFInternal.Core.GAFBaseClip clip)
    {
        // Destroys the whole pop-up, both clips included.
        Destroy(gameObject);
    }
}
