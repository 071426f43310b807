/*
 * Result envelope for service calls. Response holds a success flag, an Error and a trace string,
 * and Response<T> adds a Data payload. Static Success and Failure factories and implicit
 * conversions from Error or from a T let methods return plain values or errors and have them
 * wrapped.
 */
using ProtoBuf;
namespace TorneVik.Common
{
    [ProtoContract]
    public class Response
    {
        /// <summary>
        /// Defaults to success, so new Response() and Success() are the same; only the Failure
        /// paths set IsSuccess to false.
        /// </summary>
        public Response()
        {
            IsSuccess = true;
        }

        [ProtoMember(1)]
        public Error Error { get; set; }

        [ProtoMember(2)]
        public bool IsSuccess { get;set; }

        [ProtoMember(3)]
        public string Trace { get; set; }

        /// <summary>
        /// Keeps only the outcome: a success becomes a Response&lt;T&gt; with null Data, and a
        /// failure carries the same Error.
        /// </summary>
        public Response<T> Cast<T>() where T : class
        {
            if(IsSuccess)
            {
                return Success<T>(default(T));
            }
            else
            {
                return Failure<T>(Error);
            }
        }

        public static Response<T> Success<T>(T data){
            return new Response<T>{ Data = data };
        }

        public static Response<T> Failure<T>(Error error){
            return new Response<T>{ Error = error, IsSuccess = false};
        }
        
        /// <summary>
        /// Lets a failure still return partial data.
        /// </summary>
        public static Response<T> Failure<T>(Error error , T data){
            return new Response<T>{ Error = error ,Data = data, IsSuccess = false};
        }

        public static Response Failure(Error error)
        {
            return new Response { Error = error, IsSuccess = false};
        }

        public static Response Success()
        {
            return new Response();
        }

        public static implicit operator Response(Error e)
        {
            return Failure(e);
        }
    }

    [ProtoContract]
    public class Response<T> : Response
    {
        [ProtoMember(1)]
        public T Data { get; set; }

        /// <summary>
        /// Unwraps to Data whatever IsSuccess is, so a failed response converts to its Data, often
        /// null.
        /// </summary>
        public static implicit operator T(Response<T> instance)
        {
            return instance.Data;
        }

        public static implicit operator Response<T>(T instance)
        {
            return Response.Success(instance);
        }

        public static implicit operator Response<T>(Error e)
        {
            return Response.Failure<T>(e);
        }

        public Response ToResponse()
        {
            // Chooses success or failure from whether Error is null, not from IsSuccess, and drops
            // Data.
            return this.Error == null ? Response.Success() : Response.Failure(this.Error);
        }

        public override string ToString()
        {
            // Formats Error and Data with their own ToString; a null value prints as empty.
            return string.Format("[Response Error={0} Data={1}]", Error, Data);
        }
    }
}
