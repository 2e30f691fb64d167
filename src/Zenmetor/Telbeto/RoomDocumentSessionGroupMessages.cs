#if UNITY_5 || UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
using System.Collections.Generic;

namespace zenmetor.Telbeto {

	public class JoinRoomMessage : GluonMessage<JoinRoomRequest, JoinRoomResponse> {

		public OnResponse onResponse;

		public JoinRoomMessage(string roomName) : this(new JoinRoomRequest (roomName)) {
		}

		public JoinRoomMessage(JoinRoomRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.roomName == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(JoinRoomMessage joinRoomMessage);
	}

	public class LeaveRoomMessage : GluonMessage<LeaveRoomRequest, LeaveRoomResponse> {

		public OnResponse onResponse;

		public LeaveRoomMessage(string roomName) : this(new LeaveRoomRequest (roomName)) {
		}

		public LeaveRoomMessage(LeaveRoomRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.roomName == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(LeaveRoomMessage leaveRoomMessage);
	}

	public class SendPrivateMessageMessage : GluonMessage<SendPrivateMessageRequest, SendPrivateMessageResponse> {

		public OnResponse onResponse;

		public SendPrivateMessageMessage(string to, string message) : this(new SendPrivateMessageRequest (to, message)) {
		}

		public SendPrivateMessageMessage(SendPrivateMessageRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.to == null) {
				return false;
			}
			if (request.message == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(SendPrivateMessageMessage sendPrivateMessageMessage);
	}

	public class SendRoomMessageMessage : GluonMessage<SendRoomMessageRequest, SendRoomMessageResponse> {

		public OnResponse onResponse;

		public SendRoomMessageMessage(string room, string message) : this(new SendRoomMessageRequest (room, message)) {
		}

		public SendRoomMessageMessage(SendRoomMessageRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.room == null) {
				return false;
			}
			if (request.message == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(SendRoomMessageMessage sendRoomMessageMessage);
	}

	public class DeleteDocumentByIdMessage : GluonMessage<DeleteDocumentByIdRequest, DeleteDocumentByIdResponse> {

		public OnResponse onResponse;

		public DeleteDocumentByIdMessage(string documentId) : this(new DeleteDocumentByIdRequest (documentId)) {
		}

		public DeleteDocumentByIdMessage(DeleteDocumentByIdRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.documentId == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(DeleteDocumentByIdMessage deleteDocumentByIdMessage);
	}

	public class DeleteDocumentsMessage : GluonMessage<DeleteDocumentsRequest, DeleteDocumentsResponse> {

		public OnResponse onResponse;

		public DeleteDocumentsMessage(List<string> tags) : this(new DeleteDocumentsRequest (tags)) {
		}

		public DeleteDocumentsMessage(DeleteDocumentsRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			return true;
		}
		public delegate void OnResponse(DeleteDocumentsMessage deleteDocumentsMessage);
	}

	public class GetDocumentByIdMessage : GluonMessage<GetDocumentByIdRequest, GetDocumentByIdResponse> {

		public OnResponse onResponse;

		public GetDocumentByIdMessage(string documentId) : this(new GetDocumentByIdRequest (documentId)) {
		}

		public GetDocumentByIdMessage(GetDocumentByIdRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send(DEFAULT_DOCUMENT_TIMEOUT);
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.documentId == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(GetDocumentByIdMessage getDocumentByIdMessage);
	}

	public class GetDocumentsMessage : GluonMessage<GetDocumentsRequest, GetDocumentsResponse> {

		public OnResponse onResponse;

		public GetDocumentsMessage(DocumentOwnerType ownerType, string ownerId, List<string> tags) : this(new GetDocumentsRequest (ownerType, ownerId, tags)) {
		}

		public GetDocumentsMessage(GetDocumentsRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send(DEFAULT_DOCUMENT_TIMEOUT);
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			return true;
		}
		public delegate void OnResponse(GetDocumentsMessage getDocumentsMessage);
	}

	public class SetDocumentByIdMessage : GluonMessage<SetDocumentByIdRequest, SetDocumentByIdResponse> {

		public OnResponse onResponse;

		public SetDocumentByIdMessage(byte[] document, List<string> tags, string documentId) : this(new SetDocumentByIdRequest (document, tags, documentId)) {
		}

		public SetDocumentByIdMessage(SetDocumentByIdRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send(DEFAULT_DOCUMENT_TIMEOUT);
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.documentId == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(SetDocumentByIdMessage setDocumentByIdMessage);
	}

	public class SetDocumentMessage : GluonMessage<SetDocumentRequest, SetDocumentResponse> {

		public OnResponse onResponse;

		public SetDocumentMessage(byte[] document, List<string> tags, ExistingDocumentMode mode) : this(new SetDocumentRequest (document, tags, mode)) {
		}

		public SetDocumentMessage(SetDocumentRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send(DEFAULT_DOCUMENT_TIMEOUT);
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			return true;
		}
		public delegate void OnResponse(SetDocumentMessage setDocumentMessage);
	}

	public class GetCurrentUTCTimeMessage : GluonMessage<GetCurrentUTCTimeRequest, GetCurrentUTCTimeResponse> {

		public OnResponse onResponse;

		public GetCurrentUTCTimeMessage() : this(new GetCurrentUTCTimeRequest ()) {
		}

		public GetCurrentUTCTimeMessage(GetCurrentUTCTimeRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			return true;
		}
		public delegate void OnResponse(GetCurrentUTCTimeMessage getCurrentUTCTimeMessage);
	}

	public class GetPublicKeyMessage : GluonMessage<GetPublicKeyRequest, GetPublicKeyResponse> {

		public OnResponse onResponse;

		public GetPublicKeyMessage(string clientSdkVersion) : this(new GetPublicKeyRequest (clientSdkVersion)) {
		}

		public GetPublicKeyMessage(GetPublicKeyRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.clientSdkVersion == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(GetPublicKeyMessage getPublicKeyMessage);
	}

	public class NewSessionMessage : GluonMessage<NewSessionRequest, NewSessionResponse> {

		public OnResponse onResponse;

		public NewSessionMessage(string clientSdkVersion, string s) : this(new NewSessionRequest (clientSdkVersion, s)) {
		}

		public NewSessionMessage(NewSessionRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.clientSdkVersion == null) {
				return false;
			}
			if (request.s == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(NewSessionMessage newSessionMessage);
	}

	public class AddQueuedItemsMessage : GluonMessage<AddQueuedItemsRequest, AddQueuedItemsResponse> {

		public OnResponse onResponse;

		public AddQueuedItemsMessage(EscrowAccount ownerId, EscrowAccount targetId, List<EscrowItem> items, string queueName, int queueMaxWeight) : this(new AddQueuedItemsRequest (ownerId, targetId, items, queueName, queueMaxWeight)) {
		}

		public AddQueuedItemsMessage(AddQueuedItemsRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.ownerId == null || string.IsNullOrEmpty(request.ownerId.ownerId)) {
				return false;
			}
			if (request.targetId == null || string.IsNullOrEmpty(request.targetId.ownerId)) {
				return false;
			}
			if (request.items == null) {
				return false;
			}
			if (request.queueName == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(AddQueuedItemsMessage addQueuedItemsMessage);
	}

	public class ClaimQueuedItemsBeginMessage : GluonMessage<ClaimQueuedItemsBeginRequest, ClaimQueuedItemsBeginResponse> {

		public OnResponse onResponse;

		public ClaimQueuedItemsBeginMessage(EscrowAccount accountId, List<string> itemIds) : this(new ClaimQueuedItemsBeginRequest (accountId, itemIds)) {
		}

		public ClaimQueuedItemsBeginMessage(ClaimQueuedItemsBeginRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.accountId == null || string.IsNullOrEmpty(request.accountId.ownerId)) {
				return false;
			}
			if (request.itemIds == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(ClaimQueuedItemsBeginMessage claimQueuedItemsBeginMessage);
	}

	public class ClaimQueuedItemsCommitMessage : GluonMessage<ClaimQueuedItemsCommitRequest, ClaimQueuedItemsCommitResponse> {

		public OnResponse onResponse;

		public ClaimQueuedItemsCommitMessage(EscrowAccount accountId, List<string> itemIds) : this(new ClaimQueuedItemsCommitRequest (accountId, itemIds)) {
		}

		public ClaimQueuedItemsCommitMessage(ClaimQueuedItemsCommitRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.accountId == null || string.IsNullOrEmpty(request.accountId.ownerId)) {
				return false;
			}
			if (request.itemIds == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(ClaimQueuedItemsCommitMessage claimQueuedItemsCommitMessage);
	}

	public class ClaimQueuedItemsRollbackMessage : GluonMessage<ClaimQueuedItemsRollbackRequest, ClaimQueuedItemsRollbackResponse> {

		public OnResponse onResponse;

		public ClaimQueuedItemsRollbackMessage(EscrowAccount accountId, List<string> itemIds) : this(new ClaimQueuedItemsRollbackRequest (accountId, itemIds)) {
		}

		public ClaimQueuedItemsRollbackMessage(ClaimQueuedItemsRollbackRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.accountId == null || string.IsNullOrEmpty(request.accountId.ownerId)) {
				return false;
			}
			if (request.itemIds == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(ClaimQueuedItemsRollbackMessage claimQueuedItemsRollbackMessage);
	}

	public class GetQueuedItemsMessage : GluonMessage<GetQueuedItemsRequest, GetQueuedItemsResponse> {

		public OnResponse onResponse;

		public GetQueuedItemsMessage(EscrowAccount accountId, GetQueuedItemsRequest.Filter filter, string queueName) : this(new GetQueuedItemsRequest (accountId, filter, queueName)) {
		}

		public GetQueuedItemsMessage(GetQueuedItemsRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.accountId == null || string.IsNullOrEmpty(request.accountId.ownerId)) {
				return false;
			}
			if (request.queueName == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(GetQueuedItemsMessage getQueuedItemsMessage);
	}

	public class GluonMessage<Request, Response> where Request : AbstractGluonMessage where Response : AbstractGluonResponseMessage, new() {

		protected enum State {
			NOT_STARTED		= 0,
			WAITING         = 1,
			DONE            = 2,
			ERROR           = 3
		}
		protected const float DEFAULT_TIMEOUT = 7.5f; // 7.5 seconds
		public const float DEFAULT_DOCUMENT_TIMEOUT = 35; // 35 seconds
		protected Request _request;
		public Response response;
		protected State _state;
		public float timeout;
		protected string transaction;
		protected object _mutex;

		public GluonMessage() {
			transaction = System.Guid.NewGuid().ToString ();
			timeout = DEFAULT_TIMEOUT;
			_mutex = new object ();
			response = new Response();
		}

		public GluonMessage(Request req) : this() {
			request = req;
			response = new Response();
		}

		public Request request {
			get {
				return _request;
			}
			set {
				_request = value;
				if(value != null){
					_request.passthrough = transaction;
				}
			}
		}

		private void CheckTimer() {
			lock (_mutex) {
				if(!complete){
					if(response == null) {
						response = new Response();
					}
					_state = State.ERROR;
					response.status = GluonResponseStatus.FAILURE;
					response.errorType = ErrorType.TIMEOUT;
					response.description = "A response was not received for the request within the specified timeout period.";
					response.action = ErrorAction.HOLD_AND_RESEND;
					CompleteRequest();
				}
			}
		}

		public bool succeeded {
			get {
				return _state == State.DONE;
			}
		}

		public bool failed {
			get {
				return _state == State.ERROR;
			}
		}

		public bool complete {
			get {
				return _state == State.DONE || _state == State.ERROR;
			}
		}
			
		public bool ready {
			get {
				return !(_state == State.WAITING);
			}
		}

		public void Resend() {
			Send ();
		}

		public void Send(float timeout) {
			this.timeout = timeout;
			Send ();
		}

		public void Send() {
			lock (_mutex) {
				GluonClient.Instance.LogMessage ("Sending " + request.ToString (), LogLevel.LOG_LEVEL_INFO);
				if(ValidateRequest()){
					
					if(timeout != 0){
						GluonClient.Instance.SetTimeout (this.CheckTimer, timeout, transaction);	
					}

					if(_state != State.WAITING){
						GluonClient.Instance.RegisterForMessage (transaction, OnGluonResponse);
						_state = State.WAITING;
						if(!GluonClient.Instance.Send(request)){
							GluonClient.Instance.LogMessage ("GluonMessage: Error attempting to send out a request (such that the request never actually sent)", LogLevel.LOG_LEVEL_ERROR);
							_state = State.ERROR;
							if(response == null) {
								response = new Response();
							}
							response.status = GluonResponseStatus.FAILURE;
							response.errorType = ErrorType.SEND_ERROR;
							response.description = "Error attempting to send out a request (such that the request never actually sent)";
							response.action = ErrorAction.FIX_AND_RESEND;
							CompleteRequest();
						}
					}
				} else {
					GluonClient.Instance.LogMessage ("The value of a parameter in the request was not within an expected range, or was null where a value was needed.", LogLevel.LOG_LEVEL_ERROR);
					_state = State.ERROR;
					if(response == null) {
						response = new Response();
					}
					response.status = GluonResponseStatus.FAILURE;
					response.errorType = ErrorType.INVALID_PARAMETERS;
					response.description = "The value of a parameter in the request was not within an expected range, or was null where a value was needed.";
					response.action = ErrorAction.FIX_AND_RESEND;
					CompleteRequest ();
					return;
				}
			}
		}

		protected virtual void CompleteRequest() {
			GluonClient.Instance.UnregisterFromMessage (transaction);
			GluonClient.Instance.LogMessage ("GluonMessage: Completed request", LogLevel.LOG_LEVEL_DEBUG);
		}

		public void Cancel() {
			GluonClient.Instance.LogMessage ("Request cancelled.", LogLevel.LOG_LEVEL_INFO);
			lock (_mutex) {
				if (complete) {
					// We've already fulfilled our obligation. Do not tell the message that it Cancelled.
					return;
				}
				if(response == null) {
					response = new Response();
				}
				_state = State.ERROR;
				response.status = GluonResponseStatus.FAILURE;
				response.errorType = ErrorType.CANCELLED;
				response.description = "The request was cancelled via the Cancel method prior to receiving a response.";
				response.action = ErrorAction.HOLD_AND_RESEND;
				CompleteRequest();
			}
		}

		protected virtual bool ValidateRequest() {
			return true;
		}

		protected void OnGluonResponse(object o) {
			lock (_mutex) {
				if(complete){
					// The message received too late. Silently fail and throw it away.
					// This could happen after the timeout has fired.
					return;
				}
				response = (Response) o;
				if(transaction != response.passthrough) {
					GluonClient.Instance.LogMessage ("Received Response - passthrough doesn't match: " + response.ToString (), LogLevel.LOG_LEVEL_WARN);
					response = null;
					return;
				}
				GluonClient.Instance.LogMessage ("Received " + response.ToString (), LogLevel.LOG_LEVEL_INFO);
				if(response.status == GluonResponseStatus.SUCCESS){
					_state = State.DONE;
				} else {
					_state = State.ERROR;
				}
				CompleteRequest();
			}
		}

		public override string ToString(){
			return "transaction=" + transaction + ", " +
				"_state=" + _state + ", " +
					"request=" + ((request != null) ? request.ToString() : "null") + ", " +
					"response=" + ((response != null) ? response.ToString() : "null");
		}
	}

	public class AcceptJoinGroupInviteMessage : GluonMessage<AcceptJoinGroupInviteRequest, AcceptJoinGroupInviteResponse> {

		public OnResponse onResponse;

		public AcceptJoinGroupInviteMessage(string invitiationId, int maxGroupSize) : this(new AcceptJoinGroupInviteRequest (invitiationId, maxGroupSize)) {
		}

		public AcceptJoinGroupInviteMessage(AcceptJoinGroupInviteRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.invitiationId == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(AcceptJoinGroupInviteMessage acceptJoinGroupInviteMessage);
	}

	public class ApplyDeltaToGroupAttributeMessage : GluonMessage<ApplyDeltaToGroupAttributeRequest, ApplyDeltaToGroupAttributeResponse> {

		public OnResponse onResponse;

		public ApplyDeltaToGroupAttributeMessage(string groupName, string groupType, string attributeName, long delta) : this(new ApplyDeltaToGroupAttributeRequest (groupName, groupType, attributeName, delta)) {
		}

		public ApplyDeltaToGroupAttributeMessage(ApplyDeltaToGroupAttributeRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.groupName == null) {
				return false;
			}
			if (request.groupType == null) {
				return false;
			}
			if (request.attributeName == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(ApplyDeltaToGroupAttributeMessage applyDeltaToGroupAttributeMessage);
	}

	public class ApproveJoinGroupRequestMessage : GluonMessage<ApproveJoinGroupRequestRequest, ApproveJoinGroupRequestResponse> {

		public OnResponse onResponse;

		public ApproveJoinGroupRequestMessage(string requestId, int maxGroupSize) : this(new ApproveJoinGroupRequestRequest (requestId, maxGroupSize)) {
		}

		public ApproveJoinGroupRequestMessage(ApproveJoinGroupRequestRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.requestId == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(ApproveJoinGroupRequestMessage approveJoinGroupRequestMessage);
	}

	public class ChangeGroupNameMessage : GluonMessage<ChangeGroupNameRequest, ChangeGroupNameResponse> {

		public OnResponse onResponse;

		public ChangeGroupNameMessage(string groupName, string groupType, string newGroupName) : this(new ChangeGroupNameRequest (groupName, groupType, newGroupName)) {
		}

		public ChangeGroupNameMessage(ChangeGroupNameRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.groupName == null) {
				return false;
			}
			if (request.groupType == null) {
				return false;
			}
			if (request.newGroupName == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(ChangeGroupNameMessage changeGroupNameMessage);
	}

	public class ChangeGroupOwnerMessage : GluonMessage<ChangeGroupOwnerRequest, ChangeGroupOwnerResponse> {

		public OnResponse onResponse;

		public ChangeGroupOwnerMessage(string groupName, string groupType, string playerId) : this(new ChangeGroupOwnerRequest (groupName, groupType, playerId)) {
		}

		public ChangeGroupOwnerMessage(ChangeGroupOwnerRequest req) : base(req) {
		}

		public void Send(OnResponse deleg){
			onResponse = deleg;
			Send();
		}

		public void Send(OnResponse deleg, float timeout){
			onResponse = deleg;
			Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest ();
			if(onResponse != null){
				onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			if (request.groupName == null) {
				return false;
			}
			if (request.groupType == null) {
				return false;
			}
			if (request.playerId == null) {
				return false;
			}
			return true;
		}
		public delegate void OnResponse(ChangeGroupOwnerMessage changeGroupOwnerMessage);
	}

}
