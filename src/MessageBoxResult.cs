using System.Collections.Generic;

/// <summary>
/// The answer of a message box: which button closed it and the expand params its data carried.
/// RESULT, ResultType and Type hold the same answers under the names older callers use.
/// </summary>
public class MessageBoxResult
{
    public static class RESULT
    {
        public const MessageBoxResultType OK = MessageBoxResultType.OK;
    }

    public static class ResultType
    {
        public const MessageBoxResultType Ok = MessageBoxResultType.OK;
    }

    public static class Type
    {
        /// <summary>
        /// Closed with the box's button (of a one-button box), not by a background tap or back key.
        /// </summary>
        public const MessageBoxResultType Buttons = MessageBoxResultType.OK;
    }

    public MessageBoxResultType resultType;
    public List<object> expandParams;

    public MessageBoxResult()
    {
        expandParams = new List<object>();
    }

    public MessageBoxResult(MessageBoxResultType resultType, List<object> expandParams = null)
    {
        this.resultType = resultType;
        this.expandParams = expandParams ?? new List<object>();
    }
}
