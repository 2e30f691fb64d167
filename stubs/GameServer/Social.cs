// Stands in for the maker's mail, chat, leaderboard and matchmaking services.
using System;
using System.Collections.Generic;
using System.Linq;
using zenmetor.Telbeto;

namespace GameServer
{
	public partial class Services
	{
		MailMessage Message(Mail m)
		{
			return new MailMessage(m.Id, store.Info(m.From), store.Info(m.To), m.Subject, m.Body, m.Read, m.Created, m.Tags);
		}

		IEnumerable<Mail> Inbox(string playerId, List<string> tags)
		{
			return store.Mails.Where(m => m.To == playerId && (m.Expiry == null || m.Expiry > DateTime.UtcNow) && Tagged(m.Tags, tags))
				.OrderByDescending(m => m.Created);
		}

		Mail MyMail(Conn c, string id)
		{
			return store.Mails.Find(m => m.Id == id && m.To == c.PlayerId) ?? throw new Fail(ErrorType.INVALID_MAIL_ID);
		}

		bool FillMail(Conn c, object q, AbstractGluonResponseMessage r)
		{
			switch (q)
			{
			case SendMailRequest a:
			{
				if (store.ById(a.toPlayerId) == null) throw new Fail(ErrorType.UNKNOWN_MAIL_RECEIPENT);
				var m = new Mail { Id = store.NewId(), From = a.fromPlayerId ?? c.PlayerId, To = a.toPlayerId, Subject = a.subject, Body = a.body,
					Created = DateTime.UtcNow, Expiry = a.expiryDate?.ToUniversalTime(), Tags = a.tags ?? new List<string>() };
				store.Mails.Add(m);
				((SendMailResponse)r).id = m.Id;
				Push(m.To, new MailMessageNotification { message = Message(m) });
				return true;
			}
			case GetMailRequest a:
			{
				var all = Inbox(c.PlayerId, a.tags).Where(m => !a.unreadMessagesOnly || !m.Read).ToList();
				var g = (GetMailResponse)r;
				g.totalSize = all.Count;
				g.totalPages = Pages(all.Count, a.size);
				g.messages = Page(all, a.page, a.size).Select(Message).ToList();
				return true;
			}
			case GetSentMailMessagesRequest a:
			{
				var all = store.Mails.Where(m => m.From == c.PlayerId && Tagged(m.Tags, a.tags)).OrderByDescending(m => m.Created).ToList();
				var g = (GetSentMailMessagesResponse)r;
				g.totalSize = all.Count;
				g.totalPages = Pages(all.Count, a.size);
				g.messages = Page(all, a.page, a.size).Select(Message).ToList();
				return true;
			}
			case GetMailMessageByIdRequest a:
				((GetMailMessageByIdResponse)r).mail = Message(MyMail(c, a.id));
				return true;
			case DeleteMailRequest a:
				store.Mails.Remove(MyMail(c, a.id));
				return true;
			case MarkMailAsReadRequest a:
				MyMail(c, a.id).Read = true;
				return true;
			case GetInboxStatusRequest a:
			{
				var all = Inbox(c.PlayerId, a.tags).ToList();
				((GetInboxStatusResponse)r).totalMailCount = all.Count;
				((GetInboxStatusResponse)r).unreadMailCount = all.Count(m => !m.Read);
				return true;
			}
			case MarkMailMessagesAsReadRequest a:
			{
				var unread = Inbox(a.recipientPlayerId ?? c.PlayerId, a.tags).Where(m => !m.Read).ToList();
				unread.ForEach(m => m.Read = true);
				((MarkMailMessagesAsReadResponse)r).numberOfMessagesMarked = unread.Count;
				return true;
			}
			case DeleteReadMailMessagesRequest a:
			{
				var read = Inbox(a.recipientPlayerId ?? c.PlayerId, a.tags).Where(m => m.Read).ToList();
				read.ForEach(m => store.Mails.Remove(m));
				((DeleteReadMailMessagesResponse)r).numberOfMessagesDeleted = read.Count;
				return true;
			}
			}
			return false;
		}

		bool FillChat(Conn c, object q, AbstractGluonResponseMessage r)
		{
			switch (q)
			{
			case JoinRoomRequest a:
				if (!rooms.ContainsKey(a.roomName)) rooms[a.roomName] = new HashSet<string>();
				rooms[a.roomName].Add(c.PlayerId);
				c.Rooms.Add(a.roomName);
				return true;
			case LeaveRoomRequest a:
				if (rooms.ContainsKey(a.roomName)) rooms[a.roomName].Remove(c.PlayerId);
				c.Rooms.Remove(a.roomName);
				return true;
			case GetJoinedRoomsRequest _:
				((GetJoinedRoomsResponse)r).rooms = c.Rooms.ToList();
				return true;
			case GetPlayersInRoomRequest a:
				((GetPlayersInRoomResponse)r).players = (rooms.ContainsKey(a.roomName) ? rooms[a.roomName] : new HashSet<string>()).Select(store.Info).ToList();
				return true;
			case SendRoomMessageRequest a:
				if (!c.Rooms.Contains(a.room)) throw new Fail(ErrorType.PLAYER_NOT_JOINED_ROOM);
				foreach (string id in rooms[a.room])
					Push(id, new ReceiveRoomMessageNotification { fromPlayerInfo = store.Info(c.PlayerId), room = a.room, message = a.message, timestamp = DateTime.UtcNow });
				return true;
			case SendPrivateMessageRequest a:
				if (!online.ContainsKey(a.to ?? "")) throw new Fail(ErrorType.UNKNOWN_CHAT_RECEIPENT);
				Push(a.to, new ReceivePrivateMessageNotification { fromPlayerInfo = store.Info(c.PlayerId), message = a.message, timestamp = DateTime.UtcNow });
				return true;
			}
			return false;
		}

		Dictionary<string, Entry> Board(string name)
		{
			if (!store.Boards.ContainsKey(name)) store.Boards[name] = new Dictionary<string, Entry>();
			return store.Boards[name];
		}

		/// <summary>A board's entries from the highest value down, ranked from 1.</summary>
		List<RankedLeaderboardEntry> Ranked(string name)
		{
			return Board(name).OrderByDescending(kv => kv.Value.Value).Select((kv, i) => new RankedLeaderboardEntry
				{ leaderboardName = name, ownerId = kv.Key, value = kv.Value.Value, extraInfo = kv.Value.Extra, entryValueRank = i + 1 }).ToList();
		}

		void SetEntry(LeaderboardEntry e)
		{
			Board(e.leaderboardName)[e.ownerId] = new Entry { Value = e.value, Extra = e.extraInfo };
		}

		Dictionary<string, long> Scores(string id)
		{
			if (!store.Matchmaking.ContainsKey(id)) store.Matchmaking[id] = new Dictionary<string, long>();
			return store.Matchmaking[id];
		}

		bool FillBoards(Conn c, object q, AbstractGluonResponseMessage r)
		{
			switch (q)
			{
			case SetLeaderboardEntryRequest a:
				SetEntry(a.entry);
				((SetLeaderboardEntryResponse)r).leaderboardName = a.entry.leaderboardName;
				return true;
			case SetLeaderboardEntriesRequest a:
				a.entries.ForEach(SetEntry);
				((SetLeaderboardEntriesResponse)r).leaderboardNames = a.entries.Select(e => e.leaderboardName).Distinct().ToList();
				return true;
			case ApplyDeltaToLeaderboardEntryRequest a:
			{
				var board = Board(a.leaderboardName);
				if (!board.ContainsKey(a.ownerId)) board[a.ownerId] = new Entry();
				board[a.ownerId].Value += a.delta;
				return true;
			}
			case SetLeaderboardEntryAsAccumulationRequest a:
			{
				var source = Board(a.sourceLeaderboardName);
				long sum = a.sourceOwnerIds.Where(source.ContainsKey).Sum(id => source[id].Value);
				Board(a.targetLeaderboardName)[a.targetOwnerId] = new Entry { Value = sum };
				((SetLeaderboardEntryAsAccumulationResponse)r).leaderboardName = a.targetLeaderboardName;
				return true;
			}
			case RemoveLeaderboardEntryRequest a:
				Board(a.leaderboardName).Remove(a.ownerId);
				return true;
			case GetLeaderboardEntriesRequest a:
				((GetLeaderboardEntriesResponse)r).entries = Ranked(a.leaderboardName).Where(e => a.ownerIds.Contains(e.ownerId)).ToList();
				return true;
			case GetLeaderboardEntriesByRankRangeRequest a:
			{
				var all = Ranked(a.leaderboardName);
				// a range's ranks count from its first rank, as the client's rows read them (UILeaderBoardItem, UIEventLeaderBoardItem)
				var range = all.Where(e => e.entryValueRank >= a.minRank && e.entryValueRank <= a.maxRank).ToList();
				range.ForEach(e => e.entryValueRank -= a.minRank - 1);
				((GetLeaderboardEntriesByRankRangeResponse)r).entries = range;
				((GetLeaderboardEntriesByRankRangeResponse)r).totalEntries = all.Count;
				return true;
			}
			case GetLeaderboardEntriesByScoreRangeRequest a:
			{
				var all = Ranked(a.leaderboardName).Where(e => e.value >= a.minScore && e.value <= a.maxScore).ToList();
				if (a.sortOrder == LeaderboardSortingOrder.ASCENDING) all.Reverse();
				var g = (GetLeaderboardEntriesByScoreRangeResponse)r;
				g.totalEntries = all.Count;
				g.totalPages = Pages(all.Count, a.pageSize);
				g.entries = Page(all, a.page, a.pageSize);
				return true;
			}
			case SetMatchmakingScoresRequest a:
				foreach (MatchmakingScore s in a.matchmakingScores) Scores(s.matchmakingId)[s.playerId] = s.score;
				((SetMatchmakingScoresResponse)r).matchmakingIds = a.matchmakingScores.Select(s => s.matchmakingId).Distinct().ToList();
				return true;
			case ApplyDeltaToMatchmakingScoresRequest a:
				foreach (MatchmakingScoreDelta s in a.matchmakingScores)
				{
					Scores(s.matchmakingId).TryGetValue(s.playerId, out long v);
					Scores(s.matchmakingId)[s.playerId] = v + s.delta;
				}
				((ApplyDeltaToMatchmakingScoresResponse)r).matchmakingIds = a.matchmakingScores.Select(s => s.matchmakingId).Distinct().ToList();
				return true;
			case SetMatchmakingPlayersActiveRequest a:
				((SetMatchmakingPlayersActiveResponse)r).activatedPlayerIds = a.playerIds.Select(id => new PlayerAndStatus(id,
					a.listMatchmakingIds.Any(m => Scores(m).ContainsKey(id)) ? MatchmakingErrorType.SUCCESS : MatchmakingErrorType.ACTIVE_PID_NOT_FOUND)).ToList();
				return true;
			case SetMatchmakingPlayersInactiveRequest a:
				((SetMatchmakingPlayersInactiveResponse)r).inactivePlayerIds = a.listPlayersAndTTLs.Select(p => new PlayerAndStatus(p.playerId,
					p.timeToLiveInSeconds < 0 ? MatchmakingErrorType.INVALID_TTL
					: a.listMatchmakingIds.Any(m => Scores(m).ContainsKey(p.playerId)) ? MatchmakingErrorType.SUCCESS : MatchmakingErrorType.INACTIVE_PID_NOT_FOUND)).ToList();
				return true;
			case GetMatchesByScoreRangeRequest a:
				((GetMatchesByScoreRangeResponse)r).entries = Scores(a.matchmakingId).OrderByDescending(kv => kv.Value)
					.Select((kv, i) => new RankedMatchmakingScore(a.matchmakingId, kv.Key, kv.Value, i + 1, store.Info(kv.Key).nickName))
					.Where(e => e.playerId != a.playerId && e.score >= a.minScore && e.score <= a.maxScore
						&& (a.presenceType == PresenceType.EITHER || online.ContainsKey(e.playerId) == (a.presenceType == PresenceType.ONLINE)))
					.Take(a.numMatches > 0 ? a.numMatches : int.MaxValue).ToList();
				return true;
			}
			return false;
		}
	}
}
