/*
 * Data for one scheduled callback, as stored and checked by DelayedActionManager.
 */
using System;

public class DelayedAction
{
    public string Name;
    public Action FutureAction;
    public long StartTime;
    public long DelayTimer;
    public bool IsRepeating;
}
