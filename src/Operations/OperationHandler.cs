using System;
using MMO.Client.Unity.Reseption;

namespace MMO.Client.Unity.Operations
{
    public enum EOpRet
    {
        Success,
        Failed,
    }

    /// <summary>
    /// What a request's callback is given, with the request's result.
    /// </summary>
    public interface IOperationHandler
    {
    }

    /// <summary>
    /// The server's response to one request to the reception server.
    /// </summary>
    public class OperationHandler<TResponse> : IOperationHandler where TResponse : class
    {
        public TResponse Response { get; private set; }

        /// <summary>
        /// Sends the request through the Rc's connection; without a connection it fails. On
        /// success onSuccess takes the response first; then the callback, when given, is called.
        /// </summary>
        public void Send(Rc rc, object request, Action<IOperationHandler, EOpRet> callback, Action<TResponse> onSuccess = null)
        {
            Action<EOpRet, object> answer = (ret, response) =>
            {
                Response = response as TResponse;
                if (ret == EOpRet.Success && onSuccess != null)
                    onSuccess(Response);
                if (callback != null)
                    callback(this, ret);
            };

            if (rc.Connection == null)
                answer(EOpRet.Failed, null);
            else
                rc.Connection.Send(request, answer);
        }
    }
}
