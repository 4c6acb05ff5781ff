/*
 * Picks a replacement view: the first option in array order whose EvaluateFork returns true
 * overwrites newViewName, and when none match the caller's value stays unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(View))]
public class ViewForkManager : MonoBehaviour
{
    public ViewForkOption[] differentForkOption;

    public void EvaluateForkOptions(ref ViewManager.ViewNames newViewName)
    {
        for (int i = 0; i < differentForkOption.Length; i++)
        {
            if (differentForkOption[i].EvaluateFork())
            {
                newViewName = differentForkOption[i].NextView;
                break;
            }
        }
    }
}
