/*
 * Builds the NetworkRequest objects for each server endpoint. Every endpoint method picks a route
 * key from NetworkService.Routes, an HTTP verb, an optional body and the caller's callback, and
 * passes them to one of two CreateNetworkRequest helpers. The non-generic helper hands the plain
 * callback straight to NetworkRequest. The generic helper creates a NetworkRequest<T> and wraps
 * the typed callback in an adapter that turns the plain Response given to OnComplete back into a
 * Response<T>. Nothing here serializes or sends the request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class NetworkRequestFactory
    {
        protected static readonly ISerializer Serializer = CommonServiceFactory.GetService<ISerializer>();

        /// <summary>
        /// Passes straight through to the NetworkRequest constructor, for endpoints whose caller
        /// only needs success or failure. Note that the constructor takes callback before method,
        /// the reverse of this signature.
        /// </summary>
        protected static NetworkRequest CreateNetworkRequest(string methodName, HttpMethod method, Request request, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High,
                                                             Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null, bool obfuscated = false)

        {

            return new NetworkRequest(methodName, callback, method, request, priority, headers, queryParams, obfuscated);
        }

        /// <summary>
        /// The adapter does nothing when callback is null. A reply that is already a
        /// Response&lt;T&gt; is passed on as is, and a plain Response with an Error is rebuilt as
        /// Response.Failure&lt;T&gt; with the same error. Any other reply, such as a plain Response
        /// without an Error, reaches the callback as null, so typed callbacks must check for null.
        /// </summary>
        protected static NetworkRequest CreateNetworkRequest<T>(string methodName, HttpMethod method, Request request,
            Action<Response<T>> callback, 
            NetworkRequestPriority priority = NetworkRequestPriority.High,
            Dictionary<string, string> headers = null,
			Dictionary<string, string> queryParams = null,
            bool obfuscated = false) where T : new()
        {
            return new NetworkRequest<T>(methodName, (obj =>
            {
                if (callback == null) return;

                var response = obj as Response<T>;
                if (response == null)
                {
                    // If we have a plain response that's actually an error, turn it into the type they're expecting.
                    var nonGenericResponse = obj as Response;
                    if (nonGenericResponse?.Error != null)
                    {
                        response = Response.Failure<T>(nonGenericResponse.Error);
                    }
                }

                callback(response);
            }), method, request, priority, headers, queryParams, obfuscated);
        }

        internal NetworkRequest AuthorizePusher(PusherAuthRequest request, Action<Response<PusherAuthResponse>> callback)
        {
            // Posts the auth request body and expects a PusherAuthResponse; priority stays at the
            // default High.
            return CreateNetworkRequest<PusherAuthResponse>(NetworkService.Routes["pusher/authenticate"], HttpMethod.Post, request, callback);
        }

        /// <summary>
        /// Uses the same route key as Login but as a GET with no body; both hand the caller a
        /// UserLoginResponse.
        /// </summary>
        internal NetworkRequest AutoLogin(Action<Response<UserLoginResponse>> callback)
        {
            return CreateNetworkRequest<UserLoginResponse>(NetworkService.Routes["me/sessions"], HttpMethod.Get, null, callback);
        }

        internal NetworkRequest Login(UserLoginRequest userLoginRequest, Action<Response<UserLoginResponse>> callback)
        {
            return CreateNetworkRequest<UserLoginResponse>(NetworkService.Routes["me/sessions"], HttpMethod.Post, userLoginRequest, callback);
        }

        /// <summary>
        /// Account creation also answers with a UserLoginResponse, the same type that Login uses.
        /// </summary>
        internal NetworkRequest CreateAccount(UserCreateRequest userCreateRequest, Action<Response<UserLoginResponse>> callback)
        {
            return CreateNetworkRequest<UserLoginResponse>(NetworkService.Routes["users"], HttpMethod.Post,
                userCreateRequest, callback);
        }

        internal NetworkRequest Open(OpenRequest openRequest, Action<Response<OpenResponse>> callback)
        {
            return CreateNetworkRequest<OpenResponse>(NetworkService.Routes["device/open"],
                HttpMethod.Post,
                openRequest, callback);
        }

        /// <summary>
        /// The three Update overloads differ by body type. This one sends a PUT for the profile and
        /// returns UserUpdateResponse, while the GameCenter and Google Play Games overloads send a
        /// POST and only report success or failure.
        /// </summary>
        internal NetworkRequest Update(UserUpdateRequest userUpdateRequest, Action<Response<UserUpdateResponse>> callback)
        {
            return CreateNetworkRequest<UserUpdateResponse>(NetworkService.Routes["me/profile"], HttpMethod.Put,
                userUpdateRequest, callback);
        }

        internal NetworkRequest Update(GameCenterUpdateRequest updateRequest, Action<Response> callback)
        {
            return CreateNetworkRequest(NetworkService.Routes["me/profile/gamecenter"], HttpMethod.Post, updateRequest, callback);
        }

        internal NetworkRequest Update(GooglePlayGamesRequest request, Action<Response> callBack)
        {
            return CreateNetworkRequest(NetworkService.Routes["me/googleplaygames"], HttpMethod.Post, request, callBack);
        }

        /// <summary>
        /// Upload and removal share a route key and differ only by verb: POST with the image versus
        /// DELETE with no body.
        /// </summary>
        internal NetworkRequest UpdatePicture(ImageUpload imageUpload, Action<Response<UserPicture>> callback)
        {
            return CreateNetworkRequest<UserPicture>(NetworkService.Routes["me/profile/picture"], HttpMethod.Post,
                imageUpload, callback);
        }

        internal NetworkRequest RemovePicture(Action<Response> callback)
        {
            return CreateNetworkRequest(NetworkService.Routes["me/profile/picture"], HttpMethod.Delete, null, callback);
        }

        /// <summary>
        /// The inventory calls let the caller lower the priority. AdjustInventory POSTs a credit
        /// request and answers with InventoryGetResponse, while UpdateInventory and
        /// AllPossibleInventory are GETs with no body.
        /// </summary>
        internal NetworkRequest AdjustInventory(CommodityCreditRequest request, Action<Response<InventoryGetResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateNetworkRequest<InventoryGetResponse>(NetworkService.Routes["inventory/adjust"],
                HttpMethod.Post, request, callBack, priority);
        }

        internal NetworkRequest UpdateInventory(Action<Response<InventoryResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateNetworkRequest<InventoryResponse>(NetworkService.Routes["inventory/me/inventory"],
                HttpMethod.Get, null, callBack, priority);
        }

        internal NetworkRequest AllPossibleInventory(Action<Response<GetAllPossibleInventoryResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateNetworkRequest<GetAllPossibleInventoryResponse>(NetworkService.Routes["inventory/all-possible-inventory"], HttpMethod.Get, null, callBack, priority);
        }

        /// <summary>
        /// T picks the commodity DTO type inside the manifest reply.
        /// </summary>
        internal NetworkRequest CommodityManifest<T>(string version, Action<Response<CommodityManifestResponse<T>>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
            where T : CommodityDto
        {
            // Although this dictionary is named headers, it is passed as queryParams, so version
            // is stored in the request's QueryParams, not its Headers.
            var headers = new Dictionary<string, string>
            {
                {"version", version}
            };

            return CreateNetworkRequest<CommodityManifestResponse<T>>(NetworkService.Routes["commodities/manifest"],
                HttpMethod.Get, null, callBack, priority, queryParams: headers);
        }

        internal NetworkRequest RefreshFeatures(Action<Response<FeatureManifestResponse>> callback)
        {
            // A logged-in user's id is formatted with the invariant culture; with no one logged
            // in, the literal "-1" is sent instead.
            string sessionTokenUserId = UserService.Instance.IsLoggedIn ? UserService.Instance.User.Id.ToString(CultureInfo.InvariantCulture) : "-1";

            var queryParams = new Dictionary<string, string>
            {
                { "sessionTokenUserId", sessionTokenUserId }
            };
            // This is the only request here hard-coded to Low priority; sessionTokenUserId goes
            // out as a query parameter.
            return CreateNetworkRequest<FeatureManifestResponse>(NetworkService.Routes["config/features"], HttpMethod.Get, null, callback, NetworkRequestPriority.Low, queryParams: queryParams);
        }
    }
}
