/*
 * Tracks gifts of lives sent to, received from and requested from friends, and exposes the pending
 * gift and gift-request messages to callers. Initialization waits until the friend, message and
 * configuration managers are ready. It then loads saved gifting data through a TmpCounterHelper
 * keyed "gifts", which is given the configured period and a callback that clears the data. After
 * loading, the manager subscribes to the message manager. Incoming batches raise signals, and
 * listing methods filter the stored messages by sender, by the saved lists and by friendship.
 * Sending a gift or request records the friend id and saves, so a repeat to the same id is ignored
 * until the data is cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using com.calnero.managers;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using UnityEngine;
using System.Linq;
using UnityEngine.Assertions;
using Zenject;
using Core.Client;


public class SocialInteractionManager : ZenjectBaseManager<SocialInteractionManager>, IMessageSubscriber
{
	public enum GiftTypes
	{
		Life
	}

	[Inject] private GameConfigurationManager _gameConfigurationManager;
	[Inject] private FriendManager _friendManager;
	[Inject] private MessageManager _messageManager;
	[Inject] private SignalBus _signalBus;

	private const string TMPDATA_SYNCER_GIFTING = "gifts";

	private int _giftRewardPeriodTotalSeconds;
	private TmpCounterHelper _giftCounterHelper;

	private SocialInteractionData _socialInteractionData;

	protected override bool IsUseAssetLoader
	{
		get { return false; }
	}


	protected override bool CanInitialize()
	{
		return base.CanInitialize()
			&& _friendManager.IsReady()
			&& _messageManager.IsReady()
			&& _gameConfigurationManager.IsReady();
	}

	protected override IEnumerator InitializeManager()
	{
		// The fallback is 24 * 60 * 60 = 86400 seconds, one day.
		_giftRewardPeriodTotalSeconds = _gameConfigurationManager.GetIntConfiguration("GiftingPeriod", 24 * 60 * 60);

		bool giftLoadEnd = false;

		// Empty data is created before loading, so if the load fails the error callback leaves
		// usable empty lists and later calls don't hit a null field.
		_socialInteractionData = new SocialInteractionData();
		// The reset lambda reads the field when it runs, so it clears whichever data object is
		// current, including the one assigned by the load callback.
		_giftCounterHelper = new TmpCounterHelper(this, _giftRewardPeriodTotalSeconds, TMPDATA_SYNCER_GIFTING, () => { _socialInteractionData.ResetData(); });
		_giftCounterHelper.Load<SocialInteractionData>(sData =>
		{
			_socialInteractionData = sData;
			giftLoadEnd = true;
		}, error =>
		{
			giftLoadEnd = true;
		});

		// Both the success and the error callback set the flag, so initialization continues even
		// when loading fails.
		yield return new WaitUntil(() => giftLoadEnd);

		Subscribe();

		SetManagerReady();
	}

	public override void Dispose()
	{
		base.Dispose();

		CancelSubscription();
	}

	protected override void SaveData(bool isImmediate)
	{
		// The result callback only logs, so a failed sync is not retried here.
		_giftCounterHelper.SetData(_socialInteractionData, res => LogManager.sendLogEvent("Gifting Synced", LogPriority.Info, "SocialInteractionManager", "SaveFluxData", null));
	}

	// reset temporary gift data and save it.
	public void ResetGiftTempData()
	{
		_socialInteractionData.ResetData();
		Save();
	}

	public void Subscribe()
	{
		_messageManager.AddDelegate(this);
	}

	public void CancelSubscription()
	{
		// The null check lets Dispose run even if the message manager was never injected.
		if (_messageManager != null)
		{
			_messageManager.RemoveDelegate(this);
		}
	}

	public void MessageArrived(List<FluxMessageInfo> messageList)
	{
		// Each message type fires at most one signal per batch, however many matching messages
		// arrive.
		bool giftArrived = messageList.Any(m => m.MessageType.Equals(FluxMessageType.MESSAGE_GIFT));
		if (giftArrived)
		{
			_signalBus.Fire<GiftReceivedSignal>();
		}

		bool giftReqArrived = messageList.Any(m => m.MessageType.Equals(FluxMessageType.MESSAGE_GIFT_REQUEST));
		if (giftReqArrived)
		{
			_signalBus.Fire<GiftRequestReceivedSignal>();
		}
	}

	public void MessageSent(FluxMessageBase message, string toFriend, FluxMessageType messageType)
	{ }

	public int GetTotalGiftMessageCount()
	{
		// Both lists are filtered, so this counts at most one gift and one request per sender.
		return GetGiftMessages().Count + GetGiftRequestMessages().Count;

	}

	public List<FluxMessageInfo> GetGiftMessages()
	{
		List<FluxMessageInfo> msgList = _messageManager.GetMessages(FluxMessageType.MESSAGE_GIFT);

		List<FluxMessageInfo> giftList = new List<FluxMessageInfo>();

		// Only the first message from each sender is kept, so three gifts from one friend appear
		// as one entry.
		msgList = msgList.GroupBy(m => m.senderId).Select(x => x.FirstOrDefault()).ToList();

		for (int i = 0; i < msgList.Count; i++)
		{
			var info = msgList[i];
			var message = info.Message as FluxGiftMessage;

			if (message == null)
			{
				continue;
			}

			// GiftType 0 is Life. A sender already in the received list is hidden even if they
			// sent a new gift.
			if (message.GiftType == 0 && !_socialInteractionData.giftReceivedList.Contains(info.senderId))
			{
				giftList.Add(info);
			}
		}

		// Messages from senders that GetFriend no longer returns are dropped.
		return giftList.Where(m => _friendManager.GetFriend(m.senderId) != null).ToList();
	}

	public bool AcceptGift(FluxMessageInfo message)
	{
		if (message == null)
		{
			LogManager.sendLogErrorEvent("AcceptGift message is null", LogPriority.Error, null, (string) null, null, 0);
			return false;
		}

		if (message.MessageType == FluxMessageType.MESSAGE_GIFT)
		{
			var giftMessage = message.Message as FluxGiftMessage;

			if (giftMessage == null)
			{
				return false;
			}

			if (giftMessage.GiftType == (int) GiftTypes.Life)
			{
				// The message is marked read and removed before the sender is recorded, so the
				// same gift cannot be listed and accepted again.
				message.ChangeState(MessageState.STATUS_SEND_CLIENT_READ_RECEIPT);
				_messageManager.RemoveMessage(message, true);

				// The received list is only changed in memory here; it reaches storage on the next
				// save.
				_socialInteractionData.giftReceivedList.Add(message.senderId);
				_signalBus.Fire<GiftAcceptedSignal>();

				return true;
			}
		}

		return false;
	}

	public int SendGiftCount()
	{
		return _socialInteractionData.giftSentList.Count;
	}

	public bool HasGiftSend(string toFriend)
	{
		return _socialInteractionData.giftSentList.Contains(toFriend);
	}

	public List<FriendInfo> GetGiftSendableFriends()
	{
		// Returns every friend whose id is not yet in the sent list.
		List<FriendInfo> friendList = _friendManager.LoadAllFriends().Where(f => !HasGiftSend(f.Id)).ToList();
		return friendList;
	}

	public void SendGiftToAll(List<FriendInfo> friendList)
	{
		foreach (FriendInfo friendInfo in friendList)
		{
			SendGift(friendInfo,true, null);
		}
	}

	public void SendGift(string friendId, bool sendNotification = true, Action<object> callback = null)
	{
		SendGift(_friendManager.GetFriend(friendId),sendNotification,callback);
	}

	public void SendGift(FriendInfo toFriend, bool sendNotification = true, Action<object> callback = null)
	{
		var id = toFriend.Id;

		// A second call for the same id does nothing and sends no message.
		if (!HasGiftSend(id))
		{
			FluxGiftMessage message = new FluxGiftMessage(id, (int)GiftTypes.Life, 0);
			_messageManager.SendMessage(message, id, FluxMessageType.MESSAGE_GIFT, callback);

			_socialInteractionData.giftSentList.Add(id);
			// Saving right after recording keeps the sent list persisted, so HasGiftSend stays
			// true after a reload.
			Save();
		}
	}

	// get total number of sent requested gift
	public int RequestedGiftCount()
	{
		return _socialInteractionData.giftReqestSentList.Count;
	}

	public List<FriendInfo> GetGiftAskableFriends()
	{
		// Returns every friend whose id is not yet in the request-sent list.
		List<FriendInfo> friendList = _friendManager.LoadAllFriends().Where(f => !_socialInteractionData.giftReqestSentList.Contains(f.Id)).ToList();

		return friendList;
	}

	public bool HasGiftRequested(string toFriend)
	{
		return _socialInteractionData.giftReqestSentList.Contains(toFriend);
	}

	public void SendGiftRequestToAll(List<FriendInfo> friendList)
	{
		foreach (FriendInfo friendInfo in friendList)
		{
			SendGiftRequest(friendInfo,true,null);
		}
	}

	public void SendGiftRequest(string friendId, bool sendNotification = true, Action<object> callback = null)
	{
		SendGiftRequest(_friendManager.GetFriend(friendId),sendNotification,callback);
	}

	public void SendGiftRequest(FriendInfo toFriend, bool sendNotification = true, Action<object> callback = null)
	{
		var id = toFriend.Id;

		if (!HasGiftRequested(id))
		{
			var message = new FluxGiftRequestMessage(id, (int) GiftTypes.Life, 0);
			_messageManager.SendMessage(message, id, FluxMessageType.MESSAGE_GIFT_REQUEST, callback);
			// Recording the id stops a second request to the same friend until the data is
			// cleared.
			_socialInteractionData.giftReqestSentList.Add(id);
			Save();
		}
	}

	public List<FluxMessageInfo> GetGiftRequestMessages()
	{
		List<FluxMessageInfo> msgList = _messageManager.GetMessages(FluxMessageType.MESSAGE_GIFT_REQUEST);

		var giftRequestList = new List<FluxMessageInfo>();

		// Keeps one request per sender, the first one returned.
		msgList = msgList.GroupBy(m => m.senderId).Select(x => x.FirstOrDefault()).ToList();

		for (int i = 0; i < msgList.Count; i++)
		{
			var info = msgList[i];
			var message = info.Message as FluxGiftRequestMessage;

			if (message == null)
			{
				continue;
			}

			// A request is hidden once a gift has already been sent to its sender, since answering
			// it would send nothing new.
			if (message.GiftType == 0 && !HasGiftSend(info.senderId))
			{
				giftRequestList.Add(info);
			}
		}

		return giftRequestList.Where(m => _friendManager.GetFriend(m.senderId) != null).ToList();
	}

	public void AcceptAllGiftRequests(List<FluxMessageInfo> giftRequestMessages)
	{
		foreach (var message in giftRequestMessages)
		{
			AcceptGiftRequest(message);
		}
	}

	public bool AcceptGiftRequest(FluxMessageInfo message)
	{
		if (message == null)
		{
			LogManager.sendLogErrorEvent("AcceptGiftRequest message is null", LogPriority.Error, null, (string) null, null, 0);
			return false;
		}

		if (message.MessageType == FluxMessageType.MESSAGE_GIFT_REQUEST)
		{
			var requestMessage = message.Message as FluxGiftRequestMessage;

			if (requestMessage == null)
			{
				return false;
			}

			if (requestMessage.GiftType == (int) GiftTypes.Life)
			{
				message.ChangeState(MessageState.STATUS_SEND_CLIENT_READ_RECEIPT);
				_messageManager.RemoveMessage(message, true);

				// The gift is sent by sender id. If a gift already went to that friend, SendGift
				// does nothing, but the request is still removed and true is returned.
				SendGift(message.senderId, true, null);
				_signalBus.Fire<GiftRequestAcceptedSignal>();
				return true;
			}
		}

		return false;
	}
}
