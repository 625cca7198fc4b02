/*
 * Static broadcaster: mediators register once, and sendMsg passes the message id, an optional body
 * and an optional callback to all of them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MsgFacade {

    private static List<MsgMediator> mediators = new List<MsgMediator>();

    /**
     * send msg
     */
    public static void sendMsg(MsgDefine.MsgID msgId, object body = null,Action action = null)
    {
        // Walking backwards lets RemoveAt drop null entries without skipping the next one.
        for (int i = mediators.Count - 1; i >= 0; i--)
        {
            if (mediators[i] == null)
            {
                mediators.RemoveAt(i);
            }
            else
            {
                mediators[i].handleMsg(msgId, body,action);
            }
        }
    }

    /**
     * registor a mediator
     */
    public static void registorMediator(MsgMediator mediator)
    {
        // The Contains check keeps a mediator from being registered, and so notified, twice.
        if (!mediators.Contains(mediator))
        {
            mediators.Add(mediator);
        }
    }

    /**
     * remove a mediator
     */
    public static void removeMediator(MsgMediator mediator)
    {
        mediators.Remove(mediator);
    }
}
