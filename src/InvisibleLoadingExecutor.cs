/*
 * Adds nothing to LoadingExecutor beyond a distinct type.
 */
using UnityEngine;

public class InvisibleLoadingExecutor : LoadingExecutor
{

}
