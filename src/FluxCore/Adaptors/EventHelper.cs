/*
 * Wraps the backend's tournament calls as Event and EventMember models for the client. Each
 * request goes through FluxCoreClient.Send, so its result or ApiException reaches the success or
 * error callback, either at once or when an open batch is sent. Queries for the current and next
 * event pass the corrected server time, and ToEvent turns a missing event into a 404.
 */
using System;
using Core.Client;
using Core.Model;
using FluxServer;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// Tournament events on the backend: the running one, the next one, and joining.
    /// A missing event fails with ErrorCode 404.
    /// </summary>
    public class EventHelper
    {
        private readonly FluxCoreClient _client;

        public EventHelper(FluxCoreClient client)
        {
            _client = client;
        }

        public void GetCurrentEvent(Action<Event> success, Action<ApiException> error)
        {
            _client.Send(server => ToEvent(server.GetCurrentEvent(Timestamp.GetServerTimeInSeconds())), success, error);
        }

        public void GetNextEvent(Action<Event> success, Action<ApiException> error)
        {
            _client.Send(server => ToEvent(server.GetNextEvent(Timestamp.GetServerTimeInSeconds())), success, error);
        }

        public void JoinEvent(string eventId, Action<EventMember> success, Action<ApiException> error)
        {
            // The uid is read before Send, so a request queued in a batch joins as the user signed
            // in when JoinEvent was called.
            string appuid = _client.appuid;
            _client.Send(server =>
            {
                long id;
                // A non-numeric eventId such as "abc" never reaches the server, and a join the
                // server answers with null also ends in the 404 below.
                string leaderboardId = long.TryParse(eventId, out id) ? server.JoinEvent(id, appuid) : null;
                if (leaderboardId == null)
                {
                    throw new ApiException(404, "No event " + eventId);
                }
                var entry = server.GetLeaderboard(leaderboardId).Find(e => e.AppUid == appuid);
                return new EventMember { leaderboardId = leaderboardId, scr = entry.Score.ToString() };
            }, success, error);
        }

        private static Event ToEvent(FluxBackend.Event serverEvent)
        {
            if (serverEvent == null)
            {
                throw new ApiException(404, "No event");
            }
            return new Event { id = serverEvent.Id, startTime = serverEvent.StartTime, endTime = serverEvent.EndTime };
        }
    }
}
