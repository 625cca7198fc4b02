using System;

/// <summary>
/// Receives the messages that MsgFacade.sendMsg passes to every registered mediator.
/// </summary>
public interface MsgMediator
{
    void handleMsg(MsgDefine.MsgID msgId, object body, Action action);
}
