using System.Reflection;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Logs;

namespace UserInterface
{
    /// <summary>
    /// Sends a message to a display object: calls its method of that name with the arguments,
    /// when it has one that takes them.
    /// </summary>
    public static class SendMessageExtensions
    {
        /// <summary>
        /// Calls the receiver's method named after the action with the argument.
        /// </summary>
        public static bool SendMessageEx(this DisplayObject receiver, UIAction action, object arg, SendMessageExOptions sendOption = SendMessageExOptions.RequireReceiver)
        {
            return Send(receiver, action.ToString(), new[] { arg }, sendOption);
        }

        /// <summary>
        /// Calls the receiver's method of the name with the action and the payload.
        /// </summary>
        public static bool trySendMessageTo(this DisplayObject receiver, string methodName, object action, object payload, SendMessageExOptions sendOption = SendMessageExOptions.RequireReceiver)
        {
            return Send(receiver, methodName, new[] { action, payload }, sendOption);
        }

        private static bool Send(DisplayObject receiver, string methodName, object[] args, SendMessageExOptions sendOption)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (MethodInfo method in receiver.GetType().GetMethods(flags))
            {
                if (method.Name != methodName || method.GetParameters().Length != args.Length)
                    continue;
                method.Invoke(receiver, args);
                return true;
            }

            if (sendOption == SendMessageExOptions.RequireReceiver)
                Log.Error($"{receiver.GetType().Name} has no {methodName} to take the message");
            return false;
        }
    }
}
