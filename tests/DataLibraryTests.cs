/*
 * Checks the game's JSON decoding and its HTTP client. One test decodes a server change set into
 * ActorChanges. Two send requests through HttpManager and pump EngineLoop.Frame until the callback
 * fires: one against a one-shot local HttpListener that records the posted form, one against a
 * loopback port with no server, whose failure must map to error code -1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The game reads every server reply through its JSON class and talks to its servers through HttpManager.
public class DataLibraryTests
{
    [Fact]
    public void AServerChangeSetDecodesWithItsNumericKeysAndNestedModels()
    {
        var changes = JSON.Decode<ActorChanges>(@"{
            ""acquisitions"": [{""id"": 9000000001, ""targetType"": 1, ""targetId"": 31, ""amount"": 3}],
            ""timeAttributes"": {""STAMINA"": {""code"": ""STAMINA"", ""time"": 300000, ""absoluteTime"": 1700000000000, ""value"": 42}},
            ""articles"": {""modified"": {""31"": {""actorId"": 7, ""articleId"": 31, ""amount"": 5}, ""x"": {""amount"": 1}}, ""removed"": [32]},
            ""heroes"": {""modified"": {""12"": {""id"": 12, ""heroId"": 1201, ""level"": 4}}, ""removed"": [13]},
            ""money"": {""21"": 150, ""91"": 2},
            ""attributes"": {""0"": {""level"": 3}}}");

        var acquisition = changes.acquisitions.Single();
        // 9000000001 is above int.MaxValue (2147483647), so the id only matches if the decoder
        // keeps all 64 bits.
        Assert.Equal((9000000001L, 1, 31, 3L), (acquisition.id, acquisition.targetType, acquisition.targetId, acquisition.amount));
        // 1700000000000 is also past the int range, which checks a long field inside a keyed
        // nested model.
        Assert.Equal(1700000000000L, changes.timeAttributes["STAMINA"].absoluteTime);
        Assert.Equal(42, changes.timeAttributes["STAMINA"].value);
        // Keys that are not numbers are left out of the numeric maps.
        Assert.Equal(new[] { 31 }, changes.articles.modified.Keys);
        Assert.Equal(5, changes.articles.modified[31].amount);
        Assert.Equal(new[] { 32 }, changes.articles.removed);
        Assert.Equal(4, changes.heroes.modified[12L].level);
        // Money's string keys "21" and "91" become int keys with long amounts.
        Assert.Equal(150L, changes.money[21]);
        // The actor's attributes are never taken from a change set.
        Assert.Null(changes.attributes);
    }

    [Fact]
    public void APostReachesTheServerAsAFormAndItsReplyComesBackOnTheMainThread()
    {
        var listener = new HttpListener();
        // The port falls between 18000 and 18999 by process id, so test processes running side by
        // side tend to get different ports.
        int port = 18000 + System.Environment.ProcessId % 1000;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        string received = null;
        // The server task answers exactly one request: it stores the raw request body for the form
        // checks, then replies with a fixed JSON body.
        var server = System.Threading.Tasks.Task.Run(() =>
        {
            var context = listener.GetContext();
            received = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
            var body = Encoding.UTF8.GetBytes("{\"ok\":true,\"message\":\"pong\"}");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });

        ResponseResult reply = null;
        int handlerThread = 0;
        new HttpManager().POST("http://127.0.0.1:" + port + "/asession/main", new Dictionary<string, string> { { "cmd", "initData" }, { "uname", "a b" } }, result =>
        {
            reply = result;
            handlerThread = Thread.CurrentThread.ManagedThreadId;
        });
        // The callback only runs when engine frames are pumped on this thread; up to 300 frames
        // with 10 ms sleeps gives the reply a few seconds.
        for (int i = 0; i < 300 && reply == null; i++)
        {
            EngineLoop.Frame(1 / 30f);
            Thread.Sleep(10);
        }
        // Waiting on the server task makes sure received is set before it is read.
        server.Wait();
        listener.Stop();

        Assert.NotNull(reply);
        Assert.True(reply.ok);
        Assert.Equal("{\"ok\":true,\"message\":\"pong\"}", reply.dataAsText);
        Assert.Equal(Thread.CurrentThread.ManagedThreadId, handlerThread);
        Assert.Contains("cmd=initData", received);
        // The space in "a b" must be form-encoded as a plus sign.
        Assert.Contains("uname=a+b", received);
    }

    [Fact]
    public void ARefusedConnectionComesBackAsAFailedReplyWithoutABody()
    {
        ResponseResult reply = null;
        // Port 9 on loopback is expected to have no listener, so the request fails at connect.
        new HttpManager().GET("http://127.0.0.1:9/none", result => reply = result);
        for (int i = 0; i < 300 && reply == null; i++)
        {
            EngineLoop.Frame(1 / 30f);
            Thread.Sleep(10);
        }
        Assert.NotNull(reply);
        Assert.False(reply.ok);
        // A failed reply without a body becomes a response whose error code is -1.
        Assert.Equal(-1, GameService.CreateResponse<object>(reply).error.errorCode);
    }
}
