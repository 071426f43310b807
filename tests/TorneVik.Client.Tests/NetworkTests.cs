/*
 * Drives the client's network layer against the in-process TestServer. It covers one request, two
 * requests batched into one, a batch answered by a single error, a reply with a bad signature, and
 * HTTP failures and timeouts. Each test sets the shared server's Handler, queues work through
 * NetworkService, and runs client frames until callbacks fire. It then checks both what the server
 * recorded and what the client state became. The server and its request log are shared, so tests
 * count from a saved length or read only the last request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TorneVik.Client.Services;
using TorneVik.Common;
using TorneVik.Common.Network;
using Xunit;

public class NetworkTests
{
    private static readonly TestServer Server = Client.Server;

    private static InventoryService Inventory => CommonServiceFactory.GetService<InventoryService>();

    private static InventoryResponse Holding(string commodityKey, int count)
    {
        // Builds an inventory reply that owns one item with the given count, stamped with the
        // current time.
        return new InventoryResponse { OwnedItems = { [commodityKey] = new UserInventoryLineItemDto { Count = count, Modified = DateTime.UtcNow } } };
    }

    /// <summary>Queues the inventory update and runs frames until its callback has the result.</summary>
    private static Error UpdateInventory()
    {
        Error result = null;
        var finished = false;
        NetworkService.QueueNetworkRequest(Inventory.UpdateInventory(error => { result = error; finished = true; }));
        Client.RunUntil(() => finished);
        return result;
    }

    [Fact]
    public void ARequestIsSignedSentAndItsProtobufReplyDecoded()
    {
        // Every request gets a successful reply holding 5 Coins.
        Server.Handler = request => Server.Success(Holding("Coins", 5));

        Assert.Null(UpdateInventory());

        var sent = Server.Requests.Last();
        Assert.Equal("inventory/me/inventory", sent.Path);
        Assert.Equal("GET", sent.Verb.ToUpperInvariant());
        Assert.True(sent.SignatureValid);
        // The client version must travel in the query string.
        Assert.Contains("c_version=1.2.0", sent.Query);
        Assert.Equal(5, Inventory.Inventory.Get("Coins").Quantity);
    }

    [Fact]
    public void TwoQueuedRequestsGoAsOneBatchAndEachGetsItsOwnAnswer()
    {
        var before = Server.Requests.Length;
        // A batch reply decodes the inner request list and answers each entry in order. The
        // features call gets a manifest holding Tours, and any other call gets 7 Gems.
        Server.Handler = request => request.Path == "$batch"
            ? new Reply(200, Server.Encode(new BatchedResponse
            {
                Data = Server.Decode<List<BatchedRequest>>(request.Body).Select(inner => inner.MethodName == "config/features"
                    ? Server.Encode(Response.Success(new FeatureManifestResponse { Manifest = new HashSet<string> { "Tours" } }))
                    : Server.Encode(Response.Success(Holding("Gems", 7)))).ToList()
            }))
            : new Reply(404, null);
        var featuresUpdated = false;
        // The handler is kept so it can be unregistered afterwards; left registered, it would keep
        // firing in later tests.
        var handler = DomainEvents.RegisterDomainEventHandler<FeaturesUpdatedEvent>(e => featuresUpdated = true);
        try
        {
            // Both requests are queued before any frames run, which is what lets them go out as a
            // single batch.
            Singleton<FeatureService>.Instance.RefreshFeatures();
            Assert.Null(UpdateInventory());
            // UpdateInventory returns once the inventory callback runs, so the features event may
            // still be pending.
            Client.RunUntil(() => featuresUpdated);
        }
        finally
        {
            DomainEvents.UnregisterDomainEventHandler(handler);
        }

        var sent = Server.Requests.Skip(before).ToArray();
        Assert.Single(sent);
        Assert.Equal("$batch", sent[0].Path);
        Assert.True(sent[0].SignatureValid);
        Assert.Equal(new[] { "config/features", "inventory/me/inventory" }, Server.Decode<List<BatchedRequest>>(sent[0].Body).Select(r => r.MethodName));
        Assert.Equal(7, Inventory.Inventory.Get("Gems").Quantity);
        Assert.True(Singleton<FeatureService>.Instance.HasFeature("Tours"));
        // The cached manifest is what a later start reads back.
        Assert.True(new FeatureService().HasFeature("Tours"));
    }

    [Fact]
    public void ABatchAnsweredWithAPlainErrorGivesEachRequestThatError()
    {
        // Every request, batch included, is answered with a Maintenance error envelope instead of
        // a list of inner replies.
        Server.Handler = request => Server.Failure(Errors.General.Maintenance);
        var before = Server.Requests.Length;
        var errors = new List<Error>();
        var inventory = Inventory;
        // One request at Low priority and one at default priority still share a batch.
        NetworkService.QueueNetworkRequest(inventory.UpdateInventory(errors.Add, NetworkRequestPriority.Low));
        NetworkService.QueueNetworkRequest(inventory.UpdateInventory(errors.Add));

        Client.RunUntil(() => errors.Count == 2);

        Assert.Equal(new[] { "$batch" }, Server.Requests.Skip(before).Select(r => r.Path));
        Assert.All(errors, error => Assert.Equal(Errors.General.Maintenance.ErrorCode, error?.ErrorCode));
    }

    [Fact]
    public void AReplyWhoseSignatureDoesNotMatchIsRejected()
    {
        Server.Handler = request => Server.Success(Holding("Coins", 9));
        // The flag is reset in finally because the server is shared and later tests expect correct
        // signatures.
        Server.SignRepliesWrongly = true;
        try
        {
            Assert.Same(Errors.General.ResponseSignatureValidationFailed, UpdateInventory());
        }
        finally
        {
            Server.SignRepliesWrongly = false;
        }
    }

    [Fact]
    public void ServerFailuresAndTimeoutsReachTheCallerAsTheirErrors()
    {
        Server.Handler = request => new Reply(569, null);
        // The test expects status 569 to map to Maintenance and 503 to InternalServerError.
        Assert.Same(Errors.General.Maintenance, UpdateInventory());

        Server.Handler = request => new Reply(503, null);
        Assert.Same(Errors.General.InternalServerError, UpdateInventory());

        var release = new ManualResetEventSlim();
        // The handler blocks for up to 30 seconds, long enough for the client to give up first.
        Server.Handler = request =>
        {
            release.Wait(TimeSpan.FromSeconds(30));
            return Server.Success(Holding("Coins", 1));
        };
        var finished = new List<NetworkRequestFinishedEventArgs>();
        NetworkService.NetworkRequestFinished += finished.Add;
        try
        {
            Assert.Same(Errors.General.NetworkRequestTimedOut, UpdateInventory());
        }
        finally
        {
            NetworkService.NetworkRequestFinished -= finished.Add;
            // Setting release frees the blocked server thread so it can return to serving later
            // requests.
            release.Set();
        }
        Assert.True(finished.Single().TimedOut);
    }
}
