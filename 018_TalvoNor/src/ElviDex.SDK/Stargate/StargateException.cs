using ElviDex.SDK.Stargate.Dto;
using ElviDex.SDK.Util;

namespace ElviDex.SDK.Stargate
{
    /// <summary>
    ///     Errors of type reject.CLIENT.CLIENT_BACKEND.*
    /// </summary>
    public abstract class StargateBackendException : StargateException
    {
        public StargateBackendException(StargateBackendErrorType type, string msg)
            : base(type.GetEnumMemberValue(), msg) {}
    }

    /// <summary>
    ///     Error of type reject.CLIENT.CLIENT_BACKEND.GENERICSERVERERROR
    /// </summary>
    public class StargateGenericServerException : StargateBackendException
    {
        public StargateGenericServerException(string msg)
            : base(StargateBackendErrorType.GenericServerError, msg)
        {
        }
    }

    /// <summary>
    ///     Error of type reject.CLIENT.CLIENT_BACKEND.INVALIDREQUESTDATA
    /// </summary>
    public class StargateInvalidRequestDataException : StargateBackendException
    {
        public StargateInvalidRequestDataException(string msg)
            : base(StargateBackendErrorType.InvalidRequestData, msg)
        {
        }
    }

    /// <summary>
    ///     Error of type reject.CLIENT.CLIENT_BACKEND.NOTAUTHENTICATED
    /// </summary>
    public class StargateNotAuthenticatedException : StargateBackendException
    {
        public StargateNotAuthenticatedException(string msg)
            : base(StargateBackendErrorType.NotAuthenticated, msg)
        {
        }
    }

    /// <summary>
    ///     Error of type reject.CLIENT.CLIENT_BACKEND.NOTAUTHORIZED
    /// </summary>
    public class StargateNotAuthorizedException : StargateBackendException
    {
        public StargateNotAuthorizedException(string msg)
            : base(StargateBackendErrorType.NotAuthorized, msg)
        {
        }
    }

    /// <summary>
    ///     Errors of type reject.CLIENT.CLIENT_COMMAND.*
    /// </summary>
    public abstract class StargateCommandException : StargateException
    {
        public StargateCommandException(StargateCommandErrorType type, string msg) : base(type.GetEnumMemberValue(), msg) {}
    }

    /// <summary>
    ///     Error of type CLIENT.CLIENTERROR
    /// </summary>
    public class StargateGenericClientException : StargateException
    {
        public StargateGenericClientException(string msg)
            : base(StargateCoreErrorType.GenericClientError.GetEnumMemberValue(), msg)
        {
        }
    }

    /// <summary>
    ///     Error of type reject.CLIENT.CLIENT_BACKEND.AUTHENTICATIONFAILED
    /// </summary>
    public class StargateAuthenticationFailedException : StargateBackendException
    {
        public StargateAuthenticationFailedException(string msg)
            : base(StargateBackendErrorType.AuthenticationFailed, msg)
        {
        }
    }

    /// <summary>
    ///     Error of type reject.CLIENT.CLIENT_BACKEND.INVALIDTARGET
    /// </summary>
    public class StargateInvalidTargetException : StargateBackendException
    {
        public StargateInvalidTargetException(string message)
            : base(StargateBackendErrorType.InvalidTargetError, message)
        {
        }
    }

    /// <summary>
    ///     Error of type reject.CLIENT.CLIENT_COMMAND.CLIENTERROR
    /// </summary>
    public class StargateCommandClientException : StargateCommandException
    {
        public StargateCommandClientException(string msg)
            : base(StargateCommandErrorType.CommandClientError, msg)
        {
        }
    }

    /// <summary>
    ///     Error of type reject.CLIENT.CLIENT_COMMAND.TIMEOUT
    /// </summary>
    public class StargateCommandTimeoutException : StargateCommandException
    {
        public StargateCommandTimeoutException(string message)
            : base(StargateCommandErrorType.CommandTimeoutError, message)
        {
        }
    }

    /// <summary>
    ///     General purpose exception for any Stargate-related exceptions.
    /// </summary>
    public class StargateException : Exception
    {
        /// <summary>
        ///     The type of this exception, e.g., reject.CLIENT.CLIENT_COMMAND.CLIENTERROR.
        /// </summary>
        public string ErrorType { get; protected set; }

        /// <summary>
        ///     Creates a new StargateException with the message given and error type set to reject.CLIENT.CLIENTERROR.
        /// </summary>
        public StargateException(string message) : base(message)
        {
            ErrorType = StargateCoreErrorType.GenericClientError.GetEnumMemberValue();
        }

        /// <summary>
        ///     Wraps another exception in StargateException, setting error type to reject.CLIENT.CLIENTERROR.
        /// </summary>
        public StargateException(Exception ex) : base(ex.Message, ex)
        {
            ErrorType = StargateCoreErrorType.GenericClientError.GetEnumMemberValue();
        }

        /// <summary>
        ///     Creates a new StargateException with the message and error type given.
        /// </summary>
        public StargateException(string error_type, string message) : base(message)
        {
            ErrorType = error_type;
        }
    }

    /// <summary>
    ///     StargateException for errors of type 503 (ServiceUnavailable).
    /// </summary>
    public class StargateServiceUnavailableException : StargateException
    {
        /// <summary>
        ///     Creates a new StargateServiceUnavailableException with the message given and error type set to
        ///     reject.CLIENT.ClientBackend.SERVICEUNAVAILABLE.
        /// </summary>
        public StargateServiceUnavailableException(string error_msg)
            : base(StargateCoreErrorType.ServiceUnavailable.GetEnumMemberValue(), error_msg) {}
    }
}
