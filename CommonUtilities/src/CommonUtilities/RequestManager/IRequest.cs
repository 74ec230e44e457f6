namespace CommonUtilities.RequestManager
{
    /// <summary>
    /// A unit of work queued on a <see cref="RequestsManager"/>, run on its thread.
    /// </summary>
    public interface IRequest
    {
        /// <summary>
        /// Does the work and returns its result; a thrown exception makes the request fail.
        /// </summary>
        object Submit();
    }

    public delegate void SuccessfulRequestEventHandler(SuccessfulRequestResponse response);

    public delegate void FailedRequestEventHandler(FailedRequestResponse response);

    public class SuccessfulRequestResponse
    {
        public IRequest OriginalRequest { get; private set; }
        public object Result { get; private set; }

        public SuccessfulRequestResponse(IRequest request, object result)
        {
            this.OriginalRequest = request;
            this.Result = result;
        }
    }
}
