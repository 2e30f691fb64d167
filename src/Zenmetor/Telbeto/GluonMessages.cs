/*
 * Defines the request and response message types, and the small records they carry, for nickname,
 * player, attribute, currency, receipt, purchase, search and push-token operations. Request
 * classes derive from AbstractGluonMessage and set every field in their constructors, including
 * the inherited passthrough member. Response classes derive from AbstractGluonResponseMessage and
 * have only a parameterless constructor, so their properties are assigned after construction.
 * Shared records such as PlayerInfo, PlayerAttribute, Currency and ExternalCredential are nested
 * inside requests and responses. Every class overrides ToString to build a labelled,
 * newline-separated dump, and nested records use deeper indents so their lines sit under the
 * parent's label.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	//============== ChangeNickNameResponse ==============
	public class ChangeNickNameResponse : AbstractGluonResponseMessage
	{
	    /// <summary>
	    /// Empty on purpose: responses are created blank, and their properties are filled
	    /// afterwards through the public setters.
	    /// </summary>
	    public ChangeNickNameResponse()
	    {
	    }
	
	    /// <summary>
	    /// May stay null; ToString checks for that before iterating, so an unset list prints as an
	    /// empty value.
	    /// </summary>
	    public List<String> suggestedNames { get; set; }
	
	    public override string ToString()
	    {
	        // Appends each suggested name followed by two spaces, so ["ann", "bo"] gives "ann  bo
	        // " with a trailing gap. A null or empty list leaves the empty string.
	        string varSuggestedNames = string.Empty;
	        if (suggestedNames != null)
	        {
	            foreach(string varStr in suggestedNames)
	            {
	                varSuggestedNames = varSuggestedNames + varStr + "  ";
	            }
	        }
	
	        // StatusToString belongs to the response base class. It is appended last, after a
	        // two-space indent, so the status lines up with the field labels above it.
	        string message = "ChangeNickNameResponse: \n" +
	                  "  suggestedNames: " + varSuggestedNames + "\n" +
	                  "  " + StatusToString();
	        return message;
	    }
	
	}

	//============== CheckNickNameRequest ==============
	public class CheckNickNameRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Both constructors hard-code protocolVersion to 1 and clientSdkVersion to "2.1.7" instead
	    /// of taking them from the caller. Every request built here carries those values unless the
	    /// setters change them later.
	    /// </summary>
	    public CheckNickNameRequest(String nickName, String gameId)
	    {
	        this.nickName = nickName;
	        this.gameId = gameId;
	        this.protocolVersion = 1;
	        this.clientSdkVersion = "2.1.7";
	        // Sets the inherited passthrough member to null explicitly; the three-argument
	        // overload stores the caller's value instead.
	        this.passthrough = null;
	    }
	
	    /// <summary>
	    /// Same as the two-argument constructor except that passthrough comes from the caller.
	    /// </summary>
	    public CheckNickNameRequest(String nickName, String gameId, String passthrough)
	    {
	        this.nickName = nickName;
	        this.gameId = gameId;
	        this.protocolVersion = 1;
	        this.clientSdkVersion = "2.1.7";
	        this.passthrough = passthrough;
	    }
	
	    public String nickName { get; set; }
	
	    public String gameId { get; set; }
	
	    public Int32 protocolVersion { get; set; }
	
	    public String clientSdkVersion { get; set; }
	
	    /// <summary>
	    /// In C#, null strings concatenate as empty text. A request with no passthrough therefore
	    /// prints "  passthrough: " with nothing after the label, and no exception is thrown.
	    /// </summary>
	    public override string ToString()
	    {
	        string message = "CheckNickNameRequest: \n" +
	                  "  nickName: " + nickName + "\n" +
	                  "  gameId: " + gameId + "\n" +
	                  "  protocolVersion: " + protocolVersion + "\n" +
	                  "  clientSdkVersion: " + clientSdkVersion + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	
	}

	//============== CheckNickNameResponse ==============
	public class CheckNickNameResponse : AbstractGluonResponseMessage
	{
	    public CheckNickNameResponse()
	    {
	    }
	
	    /// <summary>
	    /// Holds the nickname the response reports; it is printed above the inherited status.
	    /// </summary>
	    public String nickName { get; set; }
	
	    public override string ToString()
	    {		
	        string message = "CheckNickNameResponse: \n" +
	                  "  nickName: " + nickName + "\n" +
	                  "  " + StatusToString();
	        return message;
	    }
	}

	//============== ConsumeInAppPurchaseRequest ==============
	public class ConsumeInAppPurchaseRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Carries only the receipt text. Unlike the nickname and player requests, it sets neither
	    /// protocolVersion nor clientSdkVersion.
	    /// </summary>
	    public ConsumeInAppPurchaseRequest(String receipt)
	    {
	        this.receipt = receipt;
	        this.passthrough = null;
	    }
	
	    /// <summary>
	    /// Overload that also records the caller's passthrough value.
	    /// </summary>
	    public ConsumeInAppPurchaseRequest(String receipt, String passthrough)
	    {
	        this.receipt = receipt;
	        this.passthrough = passthrough;
	    }
	
	    public String receipt { get; set; }
	
	    public override string ToString()
	    {
	        string message = "ConsumeInAppPurchaseRequest: \n" +
	                  "  receipt: " + receipt + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	
	}

	//============== ConsumeInAppPurchaseResponse ==============
	public class ConsumeInAppPurchaseResponse : AbstractGluonResponseMessage
	{
	    public ConsumeInAppPurchaseResponse()
	    {
	    }
	
	    /// <summary>
	    /// Boolean value type, so an unset response reports False rather than null.
	    /// </summary>
	    public Boolean consumed { get; set; }
	
	    /// <summary>
	    /// DateTime is a value type: if never assigned, it holds DateTime.MinValue, which is
	    /// printed in the current culture's format.
	    /// </summary>
	    public DateTime whenConsumed { get; set; }
	
	    public PlayerInfo playerInfo { get; set; }
	
	    public String productId { get; set; }
	
	    public override string ToString()
	    {
	        // playerInfo gets its own line after its label. PlayerInfo.ToString indents its fields
	        // by four spaces, so they nest under "  playerInfo:". A null playerInfo prints as an
	        // empty line.
	        string message = "ConsumeInAppPurchaseResponse: \n" +
	                  "  consumed: " + consumed + "\n" +
	                  "  whenConsumed: " + whenConsumed + "\n" +
	                  "  playerInfo: \n" + playerInfo + "\n" +
	                  "  productId: " + productId + "\n" +
	                  "  " + StatusToString();
	        return message;
	    }
	}

	//============== CreatePlayerRequest ==============
	public class CreatePlayerRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Note the argument order: platform comes before store here, but the overload that adds
	    /// passthrough lists store before platform. Switching between overloads means swapping
	    /// those two arguments.
	    /// </summary>
	    public CreatePlayerRequest(String loginId, String password, String gameId, PlatformType platform, String store)
	    {
	        this.loginId = loginId;
	        this.password = password;
	        this.gameId = gameId;
	        this.platform = platform;
	        this.store = store;
	        this.protocolVersion = 1;
	        this.clientSdkVersion = "2.1.7";
	        this.passthrough = null;
	    }
	
	    /// <summary>
	    /// Same assignments as the five-argument constructor, with store and platform taken in the
	    /// opposite order and passthrough supplied by the caller.
	    /// </summary>
	    public CreatePlayerRequest(String loginId, String password, String gameId, String store, PlatformType platform, String passthrough)
	    {
	        this.loginId = loginId;
	        this.password = password;
	        this.gameId = gameId;
	        this.platform = platform;
	        this.store = store;
	        this.protocolVersion = 1;
	        this.clientSdkVersion = "2.1.7";
	        this.passthrough = passthrough;
	    }
	
	    public String loginId { get; set; }
	
	    public String password { get; set; }
	
	    public String gameId { get; set; }
	
	    /// <summary>
	    /// PlatformType is an enum; concatenation in ToString renders it through the enum's
	    /// ToString, which is normally the member name.
	    /// </summary>
	    public PlatformType platform { get; set; }
	
	    public String store { get; set; }
	
	    public Int32 protocolVersion { get; set; }
	
	    public String clientSdkVersion { get; set; }

	    public override string ToString()
	    {
	        // Prints every stored field in declaration order, one per line, with passthrough last
	        // and no trailing newline.
	        string message = "CreatePlayerRequest: \n" +
	                  "  loginId: " + loginId + "\n" +
	                  "  password: " + password + "\n" +
	                  "  gameId: " + gameId + "\n" +
	                  "  platform: " + platform + "\n" +
	                  "  store: " + store + "\n" +
	                  "  protocolVersion: " + protocolVersion + "\n" +
	                  "  clientSdkVersion: " + clientSdkVersion + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	
	}

	//============== CreatePlayerResponse ==============
	public class CreatePlayerResponse : AbstractGluonResponseMessage
	{
	    public CreatePlayerResponse()
	    {
	    }
	
	    /// <summary>
	    /// Session text returned with the created player; null until assigned.
	    /// </summary>
	    public String session { get; set; }
	
	    public PlayerInfo playerInfo { get; set; }

	    /// <summary>
	    /// Unassigned, this prints as DateTime.MinValue, like the other DateTime fields in these
	    /// responses.
	    /// </summary>
	    public DateTime expireTime { get; set; }
	
	    public override string ToString()
	    {
	        string message = "CreatePlayerResponse: \n" +
	                  "  session: " + session + "\n" +
	                  "  playerInfo: \n" + playerInfo + "\n" +
                      "  expireTime: " + expireTime + "\n" +
	                  "  " + StatusToString();
	        return message;
	    }
	
	}

	//============== CreateWalletReceiptRequest ==============
	public class CreateWalletReceiptRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Takes the receipt fields directly and sets no protocolVersion or clientSdkVersion.
	    /// initialState is a ReceiptState enum, stored as given.
	    /// </summary>
	    public CreateWalletReceiptRequest(Int32 currencyType, String providerType, 
	        String receiptData, ReceiptState initialState)
	    {
	        this.currencyType = currencyType;
	        this.providerType = providerType;
	        this.receiptData = receiptData;
	        this.initialState = initialState;
	        // `this.` is not needed here because no parameter named passthrough shadows the
	        // inherited member in this overload.
	        passthrough = null;
	    }

	    /// <summary>
	    /// Overload that stores the caller's passthrough instead of null.
	    /// </summary>
	    public CreateWalletReceiptRequest(Int32 currencyType, String providerType, 
	        String receiptData, ReceiptState initialState,
	        String passthrough)
	    {
	        this.currencyType = currencyType;
	        this.providerType = providerType;
	        this.receiptData = receiptData;
	        this.initialState = initialState;
	        this.passthrough = passthrough;
	    }

	    public Int32 currencyType { get; set; }

	    public String providerType { get; set; }

	    public String receiptData { get; set; }

	    public ReceiptState initialState { get; set; }

	    public override string ToString()
	    {
	        string message = "CreateWalletReceiptRequest: \n" +
	                  "  currencyType: " + currencyType + "\n" +
	                  "  providerType: " + providerType + "\n" +
	                  "  receiptData: " + receiptData + "\n" +
	                  "  initialState: " + initialState + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	
	}

	//============== CreateWalletReceiptResponse ==============
	public class CreateWalletReceiptResponse : AbstractGluonResponseMessage
	{
	    public CreateWalletReceiptResponse()
	    {
	    }
	
	    /// <summary>
	    /// Carries the currencyType, providerType and initialState fields the request sends, plus
	    /// the player and a receiptId; ToString prints them in that order.
	    /// </summary>
	    public PlayerInfo playerInfo { get; set; }

	    public Int32 currencyType { get; set; }

	    public String providerType { get; set; }

	    public String receiptId { get; set; }

	    public ReceiptState initialState { get; set; }
	
	    public override string ToString()
	    {
	        string message = "CreateWalletReceiptResponse: \n" +
	                  "  playerInfo: \n" + playerInfo + "\n" +
	                  "  currencyType: " + currencyType + "\n" +
	                  "  providerType: " + providerType + "\n" +
	                  "  receiptId: " + receiptId + "\n" +
	                  "  initialState: " + initialState + "\n" +
	                  "  " + StatusToString();
	        return message;
	    }
	}

	//============== Currency ==============
	public class Currency
	{

	    /// <summary>
	    /// Pairs a 32-bit type code with a 64-bit value. Values outside the Int32 range still fit.
	    /// </summary>
	    public Currency(Int32 type, Int64 value)
	    {
	        this.type = type;
	        this.value = value;
	    }

	    /// <summary>
	    /// Parameterless constructor for instances filled through the setters; both numbers then
	    /// default to 0.
	    /// </summary>
	    public Currency()
	    {
	    }

	    public Int32 type { get; set; }

	    public Int64 value { get; set; }
	
	    public override string ToString()
	    {
	        // The four-space indent nests each pair under the "currencies:" label printed by
	        // GetCurrenciesResponse.
	        string message = "    type: " + type + "\n" +
	                  "    value: " + value;
	        return message;
	    }	    
	
	}

	//============== DeleteAllAttributesRequest ==============
	public class DeleteAllAttributesRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Identifies the player only by the playerId string; no other data is sent with this
	    /// request.
	    /// </summary>
	    public DeleteAllAttributesRequest(String playerId)
	    {
	        this.playerId = playerId;
	        passthrough = null;
	    }

	    public DeleteAllAttributesRequest(String playerId, String passthrough)
	    {
	        this.playerId = playerId;
	        this.passthrough = passthrough;
	    }

	    /// <summary>
	    /// Printed as-is; a null id shows as an empty value.
	    /// </summary>
	    public String playerId { get; set; }
	
	    public override string ToString()
	    {
	        string message = "DeleteAllAttributesRequest: \n" +
	                  "  playerId: " + playerId + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	}

	//============== DeleteAllAttributesResponse ==============
	public class DeleteAllAttributesResponse : AbstractGluonResponseMessage
	{
	    public DeleteAllAttributesResponse()
	    {
	    }
	
	    /// <summary>
	    /// Only the player is reported here; the response holds no attribute list.
	    /// </summary>
	    public PlayerInfo playerInfo { get; set; }
	
	    public override string ToString()
	    {
	        string message = "DeleteAllAttributesResponse: \n" +
	                  "  playerInfo: \n" + playerInfo + "\n" +
	                  "  " + StatusToString();
	        return message;
	    }
	}

	//============== DeleteAttributesRequest ==============
	public class DeleteAttributesRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Stores the caller's list reference rather than a copy. Adding to or removing from that
	    /// list later changes what this request holds.
	    /// </summary>
	    public DeleteAttributesRequest(String playerId, List<String> attributeNames)
	    {
	        this.playerId = playerId;
	        this.attributeNames = attributeNames;
	        this.passthrough = null;
	    }

	    public DeleteAttributesRequest(String playerId, List<String> attributeNames, String passthrough)
	    {
	        this.playerId = playerId;
	        this.attributeNames = attributeNames;
	        this.passthrough = passthrough;
	    }
	
	    public String playerId { get; set; }

	    public List<String> attributeNames { get; set; }
	
	    public override string ToString()
	    {
	        // Same joining rule as the other string lists: each name is followed by two spaces,
	        // and a null list prints nothing after the label.
	        string varAttributeNames = string.Empty;
	        if (attributeNames != null)
	        {
	            foreach(string varStr in attributeNames)
	            {
	                varAttributeNames = varAttributeNames + varStr + "  ";
	            }
	        }

	        string message = "DeleteAttributesRequest: \n" +
	                  "  playerId: " + playerId + "\n" +
	                  "  attributeNames: " + varAttributeNames + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	}

	//============== DeleteAttributesResponse ==============
	public class DeleteAttributesResponse : AbstractGluonResponseMessage
	{
	    public DeleteAttributesResponse()
	    {
	    }
	
	    /// <summary>
	    /// Identifies the player; like DeleteAllAttributesResponse, this response carries no
	    /// attribute data.
	    /// </summary>
	    public PlayerInfo playerInfo { get; set; }
	
	    public override string ToString()
	    {
	        string message = "DeleteAttributesResponse: \n" +
	                  "  playerInfo: \n" + playerInfo + "\n" +
	                  "  " + StatusToString();
	        return message;
	    }
	}

	//============== DetailedPlayerInfo ==============
	public class DetailedPlayerInfo : PlayerInfo
	{
	    /// <summary>
	    /// Inherits playerId, nickName, Equals and GetHashCode from PlayerInfo. Two instances with
	    /// the same playerId compare equal whatever their credentials hold.
	    /// </summary>
	    public DetailedPlayerInfo()
	    {
	    }

	    /// <summary>
	    /// May be null; ToString then prints the "credentials:" header with nothing under it.
	    /// </summary>
	    public List<ExternalCredential> credentials { get; set; }

	    public override string ToString()
	    {
	        // Each credential's six-space-indented lines are followed by a newline. Two
	        // credentials therefore yield four indented lines, each ending with a line break.
	        string varCredentials = string.Empty;
	        if (credentials != null)
	        {
	            foreach(ExternalCredential varThing in credentials)
	            {
	                varCredentials = varCredentials + varThing + "\n";
	            }

	        }

	        // base.ToString supplies the two four-space PlayerInfo lines. The credentials header
	        // is appended after a newline so it sits under them at the same indent.
	        string message = base.ToString()
	                  + "\n    credentials:\n" + varCredentials;
	        return message;
	    }

	}

	//============== ExternalCredential ==============
	public class ExternalCredential
	{
	    public ExternalCredential()
	    {
	    }
	
	    /// <summary>
	    /// PlayerCredentialType enum, printed through its ToString.
	    /// </summary>
	    public PlayerCredentialType credentialType { get; set; }
	
	    public String credentialId { get; set; }

	    public override string ToString()
	    {
	        // The six-space indent places these lines under the "    credentials:" header written
	        // by DetailedPlayerInfo.
	        string message = "      credentialType: " + credentialType + "\n" +
	                  "      credentialId: " + credentialId;
	        return message;
	    }

	}

	//============== ForgotEmailPasswordRequest ==============
	public class ForgotEmailPasswordRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Like the nickname request, fixes protocolVersion to 1 and clientSdkVersion to "2.1.7" in
	    /// both overloads.
	    /// </summary>
	    public ForgotEmailPasswordRequest(String email, String gameId)
	    {
	        this.email = email;
	        this.gameId = gameId;
	        this.protocolVersion = 1;
	        this.clientSdkVersion = "2.1.7";
	        this.passthrough = null;
	    }
	
	    public ForgotEmailPasswordRequest(String email, String gameId, String passthrough)
	    {
	        this.email = email;
	        this.gameId = gameId;
	        this.protocolVersion = 1;
	        this.clientSdkVersion = "2.1.7";
	        this.passthrough = passthrough;
	    }
	
	    public String email { get; set; }
	
	    public String gameId { get; set; }
	
	    public Int32 protocolVersion { get; set; }
	
	    public String clientSdkVersion { get; set; }

	    public override string ToString()
	    {
	        string message = "ForgotEmailPasswordRequest: \n" +
	                  "  email: " + email + "\n" +
	                  "  gameId: " + gameId + "\n" +
	                  "  protocolVersion: " + protocolVersion + "\n" +
	                  "  clientSdkVersion: " + clientSdkVersion + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }

	}
	
	//============== ForgotEmailPasswordResponse ==============
	public class ForgotEmailPasswordResponse : AbstractGluonResponseMessage
	{
	    /// <summary>
	    /// This response adds no fields; its ToString prints the header and the inherited status
	    /// only.
	    /// </summary>
	    public ForgotEmailPasswordResponse()
	    {
	    }

	    public override string ToString()
	    {
	        string message = "ForgotEmailPasswordResponse: \n" +
	                  "  " + StatusToString();
	        return message;
	    }
	}

	//============== GetAllAttributesRequest ==============
	public class GetAllAttributesRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Takes a single playerId; the overload below also records passthrough.
	    /// </summary>
	    public GetAllAttributesRequest(String playerId)
	    {
	        this.playerId = playerId;
	        passthrough = null;
	    }

	    public GetAllAttributesRequest(String playerId, String passthrough)
	    {
	        this.playerId = playerId;
	        this.passthrough = passthrough;
	    }

	    public String playerId { get; set; }
	
	    public override string ToString()
	    {
	        string message = "GetAllAttributesRequest: \n" +
	                  "  playerId: " + playerId + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	}

	//============== GetAllAttributesResponse ==============
	public class GetAllAttributesResponse : AbstractGluonResponseMessage
	{
	    public GetAllAttributesResponse()
	    {
	    }
	
	    /// <summary>
	    /// Player the attributes belong to; printed above the attribute list.
	    /// </summary>
	    public PlayerInfo playerInfo { get; set; }
	
	    public List<PlayerAttribute> attributes { get; set; }
	
	    public override string ToString()
	    {
	        // Joins attributes with "\n". Because each entry ends in a newline, and an empty list
	        // still leaves "attributes: \n", the status always starts on a fresh line without
	        // another separator.
	        string varAttributes = string.Empty;
	        if (attributes != null)
	        {
	            foreach(PlayerAttribute varThing in attributes)
	            {
	                varAttributes = varAttributes + varThing + "\n";
	            }

	        }

	        string message = "GetAllAttributesResponse: \n" +
	                  "  playerInfo: \n" + playerInfo + "\n" +
	                  "  attributes: \n" + varAttributes +
	                  "  " + StatusToString();
	        return message;
	    }
	}

	//============== GetAttributesForPlayersRequest ==============
	public class GetAttributesForPlayersRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Holds two independent lists, player ids and attribute names, both stored by reference as
	    /// passed in.
	    /// </summary>
	    public GetAttributesForPlayersRequest(List<String> playerIds, List<String> attributeNames)
	    {
	        this.playerIds = playerIds;
	        this.attributeNames = attributeNames;
	        passthrough = null;
	    }
	
	    public GetAttributesForPlayersRequest(List<String> playerIds, List<String> attributeNames, String passthrough)
	    {
	        this.playerIds = playerIds;
	        this.attributeNames = attributeNames;
	        this.passthrough = passthrough;
	    }
	
	    public List<String> playerIds { get; set; }

	    public List<String> attributeNames { get; set; }
	
	    public override string ToString()
	    {
	        // Both lists use the same rule: each item is followed by two spaces, and a null list
	        // leaves its string empty.
	        string varPlayerIds = string.Empty;
	        string varAttributeNames = string.Empty;

	        if (playerIds != null)
	        {
	            foreach(string varStr in playerIds)
	            {
	                varPlayerIds = varPlayerIds + varStr + "  ";
	            }

	        }

	        if (attributeNames != null)
	        {
	            foreach(string varStr in attributeNames)
	            {
	                varAttributeNames = varAttributeNames + varStr + "  ";
	            }

	        }

	        string message = "GetAttributesForPlayersRequest: \n" +
	                  "  playerIds: " + varPlayerIds + "\n" +
	                  "  attributeNames: " + varAttributeNames + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	}

	//============== GetAttributesForPlayersResponse ==============
	public class GetAttributesForPlayersResponse : AbstractGluonResponseMessage
	{

	    public GetAttributesForPlayersResponse()
	    {
	    }
	
	    /// <summary>
	    /// Each element pairs one player with its attributes.
	    /// </summary>
	    public List<PlayerAndAttributes> playerAndAttributesList { get; set; }
	
	    public override string ToString()
	    {
	        // Elements are separated by two spaces, not newlines. Each PlayerAndAttributes text
	        // already ends with a newline, so after the first, every entry starts on a new line
	        // preceded by two spaces.
	        string varPlayerAndAttributesList = string.Empty;
	        if (playerAndAttributesList != null)
	        {
	            foreach(PlayerAndAttributes varThing in playerAndAttributesList)
	            {
	                varPlayerAndAttributesList = varPlayerAndAttributesList + varThing + "  ";
	            }

	        }

	        string message = "GetAttributesForPlayersResponse: \n" +
	                  "  playerAndAttributesList: \n" + varPlayerAndAttributesList + "\n" + 
	                  "  " + StatusToString();
	        return message;
	    }
	}

	//============== GetAttributesRequest ==============
	public class GetAttributesRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Single-player form of GetAttributesForPlayersRequest: one playerId plus the attribute
	    /// names to fetch.
	    /// </summary>
	    public GetAttributesRequest(String playerId, List<String> attributeNames)
	    {
	        this.playerId = playerId;
	        this.attributeNames = attributeNames;
	        passthrough = null;
	    }

	    public GetAttributesRequest(String playerId, List<String> attributeNames, String passthrough)
	    {
	        this.playerId = playerId;
	        this.attributeNames = attributeNames;
	        this.passthrough = passthrough;
	    }

	    public String playerId { get; set; }

	    public List<String> attributeNames { get; set; }
	
	    public override string ToString()
	    {
	        // Builds the names the same way as the other requests: each followed by two spaces,
	        // empty when the list is null.
	        string varAttributes = string.Empty;
	        if (attributeNames != null)
	        {
	            foreach(string varStr in attributeNames)
	            {
	                varAttributes = varAttributes + varStr + "  ";
	            }

	        }

	        string message = "GetAttributesRequest: \n" +
	                  "  playerId: " + playerId + "\n" +
	                  "  attributeNames: " + varAttributes + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	}

	//============== GetAttributesResponse ==============
	public class GetAttributesResponse : AbstractGluonResponseMessage
	{
	    public GetAttributesResponse()
	    {
	    }
	
	    public PlayerInfo playerInfo { get; set; }
	
	    /// <summary>
	    /// May be null; ToString then prints only the "attributes:" label line.
	    /// </summary>
	    public List<PlayerAttribute> attributes { get; set; }
	
	    public override string ToString()
	    {
	        // Same newline join as GetAllAttributesResponse, so the status lands on its own line
	        // in every case.
	        string varAttributes = string.Empty;
	        if (attributes != null)
	        {
	            foreach(PlayerAttribute varThing in attributes)
	            {
	                varAttributes = varAttributes + varThing + "\n";
	            }

	        }

	        string message = "GetAttributesResponse: \n" +
	                  "  playerInfo: \n" + playerInfo + "\n" +
	                  "  attributes: \n" + varAttributes +
	                  "  " + StatusToString();
	        return message;
	    }
	}

	//============== GetCurrenciesRequest ==============
	public class GetCurrenciesRequest : AbstractGluonMessage
	{

	    /// <summary>
	    /// Carries no fields of its own; only the inherited passthrough is set.
	    /// </summary>
	    public GetCurrenciesRequest()
	    {
	        passthrough = null;
	    }

	    public GetCurrenciesRequest(String passthrough)
	    {
	        this.passthrough = passthrough;
	    }

	    public override string ToString()
	    {
	        string message = "GetCurrenciesRequest: \n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	}

	//============== GetCurrenciesResponse ==============
	public class GetCurrenciesResponse : AbstractGluonResponseMessage
	{

	    public GetCurrenciesResponse()
	    {
	    }

	    /// <summary>
	    /// Player whose currencies are reported, printed above the list.
	    /// </summary>
	    public PlayerInfo playerInfo { get; set; }

	    public List<Currency> currencies { get; set; }

	    public override string ToString()
	    {
	        // Unlike the other joins, this one starts with "\n", so the first Currency begins on
	        // the line after "currencies: ". With a null list, just that newline remains before
	        // the status.
	        string varCurrencies = "\n";
	        if (currencies != null)
	        {
	            foreach (Currency varThing in currencies)
	            {
	                varCurrencies = varCurrencies + varThing + "\n";
	            }

	        }

	        string message = "GetCurrenciesResponse: \n" +
	                  "  playerInfo: \n" + playerInfo + "\n" +
	                  "  currencies: " + varCurrencies +
	                  "  " + StatusToString();
	        return message;
	    }
	}

	//============== GetPlayersOnlineRequest ==============
	public class GetPlayersOnlineRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Stores the list of ids by reference; null is accepted and prints as an empty value.
	    /// </summary>
	    public GetPlayersOnlineRequest(List<String> playerIds)
	    {
	        this.playerIds = playerIds;
	        passthrough = null;
	    }

	    public GetPlayersOnlineRequest(List<String> playerIds, String passthrough)
	    {
	        this.playerIds = playerIds;
	        this.passthrough = passthrough;
	    }

	    public List<String> playerIds { get; set; }
	
	    public override string ToString()
	    {
	        string varPlayers = string.Empty;
	        if (playerIds != null)
	        {
	            foreach (String varStr in playerIds)
	            {
	                varPlayers = varPlayers + varStr + "  ";
	            }
	        }

	        string message = "GetPlayersOnlineRequest: \n" +
	                  "  playerIds: " + varPlayers + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	}

	//============== GetPlayersOnlineResponse ==============
	public class GetPlayersOnlineResponse : AbstractGluonResponseMessage
	{
	    public GetPlayersOnlineResponse()
	    {
	    }

	    /// <summary>
	    /// May be null; ToString then prints "players:" followed by blank lines before the status.
	    /// </summary>
	    public List<PlayerInfo> players { get; set; }

	    public override string ToString()
	    {
	        // Each PlayerInfo is followed by "\n", and one more "\n" is added before the status.
	        // That leaves a blank line between the last player and the status.
	        string varPlayers = string.Empty;
	        if (players != null)
	        {
	            foreach(PlayerInfo varThing in players)
	            {
	                varPlayers = varPlayers + varThing + "\n";
	            }

	        }

	        string message = "GetPlayersOnlineResponse: \n" +
	                  "  players:\n" + varPlayers + "\n" +
	                  "  " + StatusToString();
	        return message;
	    }
	}

	//============== IOSNotification ==============
	public class IOSNotification
	{

	    /// <summary>
	    /// Stores every argument as given; the args array is kept by reference, so later edits to
	    /// it show up here.
	    /// </summary>
	    public IOSNotification(String message, String localizedViewButtonKey, String localizedMessageKey,
	        String[] localizedMessageKeyArgs, String launchImage)
	    {
	        this.message = message;
	        this.localizedViewButtonKey = localizedViewButtonKey;
	        this.localizedMessageKey = localizedMessageKey;
	        this.localizedMessageKeyArgs = localizedMessageKeyArgs;
	        this.launchImage = launchImage;
	    }

	    /// <summary>
	    /// Parameterless form; all five properties stay null until set.
	    /// </summary>
	    public IOSNotification()
	    {
	    }

	    public String message { get; set; }
	
	    public String localizedViewButtonKey { get; set; }
	
	    public String localizedMessageKey { get; set; }
	
	    public String[] localizedMessageKeyArgs { get; set; }
	
	    public String launchImage { get; set; }

	    public override string ToString()
	    {
	        // `this.message` is required because the local variable named message shadows the
	        // property. The args are joined with two spaces between items only, so {"a", "b"}
	        // prints "a  b", and a null array prints nothing.
	        string message = "    message: " + this.message + "\n" +
	                  "    localizedViewButtonKey: " + localizedViewButtonKey + "\n" +
	                  "    localizedMessageKey: " + localizedMessageKey + "\n" +
	                  "    localizedMessageKeyArgs: " + (localizedMessageKeyArgs != null ? string.Join("  ", localizedMessageKeyArgs) : string.Empty) + "\n" +
	                  "    launchImage: " + launchImage;
	        return message;
	    }
	}

	//============== PlayerAndAttributes ==============
	public class PlayerAndAttributes
	{
	    /// <summary>
	    /// Starts with an empty attribute list, so callers can Add to it at once. The parameterless
	    /// constructor leaves attributes null instead.
	    /// </summary>
	    public PlayerAndAttributes(PlayerInfo playerInfo)
	    {
	        this.playerInfo = playerInfo;
	        this.attributes = new List<PlayerAttribute>();
	    }

	    /// <summary>
	    /// Leaves both properties null; ToString tolerates a null attributes list and prints a null
	    /// playerInfo as empty text.
	    /// </summary>
	    public PlayerAndAttributes()
	    {
	    }

	    public PlayerInfo playerInfo { get; set; }

	    public List<PlayerAttribute> attributes { get; set; } 

	    public override string ToString()
	    {
	        string varAttributes = string.Empty;
	        if (attributes != null)
	        {
	            foreach(PlayerAttribute varThing in attributes)
	            {
	                varAttributes = varAttributes + varThing + "\n";
	            }

	        }

	        // The three-space labels are shallower than the four-space PlayerInfo and
	        // PlayerAttribute lines, so those lines nest under them.
	        string message = "   playerInfo: \n" + playerInfo + "\n" + "   attributes: \n" + varAttributes;
	        return message;
	    }
	}

	//============== PlayerAttribute ==============
	public class PlayerAttribute
	{

	    /// <summary>
	    /// value is typed object, so any boxed value or reference is accepted. ToString prints it
	    /// through its own ToString, and null as empty text.
	    /// </summary>
	    public PlayerAttribute(String name, object value)
	    {
	        this.name = name;
	        this.value = value;
	    }

	    public PlayerAttribute()
	    {
	    }

	    public String name { get; set; }

	    /// <summary>
	    /// Holds whatever the caller passes, with no type restriction.
	    /// </summary>
	    public Object value { get; set; }

	    public override string ToString()
	    {
	        string message = "    name: " + name + "\n" +
	                  "    value: " + value;
	        return message;
	    }	    
	
	}

	//============== PlayerInfo ==============
	public class PlayerInfo
	{
	    public PlayerInfo()
	    {
	    }

	    /// <summary>
	    /// Sets only playerId, and leaves nickName null; equality depends on playerId alone.
	    /// </summary>
	    public PlayerInfo(String playerId)
	    {
	        this.playerId = playerId;
	    }

	    public PlayerInfo(String playerId, String nickName)
	    {
	        this.playerId = playerId;
	        this.nickName = nickName;
	    }

	    public String playerId { get; set; }

	    public String nickName { get; set; }
	

	    /// <summary>
	    /// Equality rests on playerId alone; nickName plays no part, so PlayerInfo("p1", "Ann")
	    /// equals PlayerInfo("p1", "Bo").
	    /// </summary>
	    public override bool Equals(object o)
	    {
		    if (o is PlayerInfo)
		    {
			    // A null playerId makes this false even when o is the same instance. Otherwise the
			    // two ids are compared with String.Equals, which is ordinal and case-sensitive.
			    return playerId != null && playerId.Equals(((PlayerInfo)o).playerId);
		    }
		    else
		    {
			    // Any other object is compared through its ToString. So a PlayerInfo with playerId
			    // "p1" equals the string "p1", while a null o returns false.
			    return playerId != null && o != null && playerId.Equals(o.ToString());
		    }
	    }

	    /// <summary>
	    /// All instances hash to 0. PlayerInfo objects that Equals treats as equal therefore always
	    /// share a hash, and hash-based sets and dictionaries keyed by PlayerInfo fall back on
	    /// Equals to tell entries apart.
	    /// </summary>
	    public override int GetHashCode()
	    {
		    return 0;
	    }

	    public override string ToString()
	    {
	        // Four-space indent matches the nesting expected under each "playerInfo:" label in the
	        // responses.
	        string message = "    playerId: " + playerId + "\n" +
	                  "    nickName: " + nickName;
	        return message;
	    }
	
	}

	//============== RegisterEmailPlayerRequest ==============
	public class RegisterEmailPlayerRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// The password is stored as the result of Common.EncodeMD5, not the caller's text. The
	    /// property and ToString hold that result, while assigning password through the setter
	    /// later stores the new value unencoded.
	    /// </summary>
	    public RegisterEmailPlayerRequest(String loginId, String email, String password,String gameId)
	    {
	        this.loginId = loginId;
	        this.email = email;
	        // Runs in both overloads, so every instance built by a constructor holds the encoded
	        // form.
	        this.password = Common.EncodeMD5(password);
	        this.gameId = gameId;
	        this.protocolVersion = 1;
	        this.clientSdkVersion = "2.1.7";
	        this.passthrough = null;
	    }

	    /// <summary>
	    /// Same as the four-argument constructor, including the EncodeMD5 step and the fixed
	    /// version fields, plus the caller's passthrough.
	    /// </summary>
	    public RegisterEmailPlayerRequest(String loginId, String email, String password, 
	        String gameId, String passthrough)
	    {
	        this.loginId = loginId;
	        this.email = email;
	        this.password = Common.EncodeMD5(password);
	        this.gameId = gameId;
	        this.protocolVersion = 1;
	        this.clientSdkVersion = "2.1.7";
	        this.passthrough = passthrough;
	    }

	    public String loginId { get; set; }

	    public String email { get; set; }

	    public String password { get; set; }

	    public String gameId { get; set; }

	    public Int32 protocolVersion { get; set; }

	    public String clientSdkVersion { get; set; }

	    public override string ToString()
	    {
	        string message = "RegisterEmailPlayerRequest: \n" +
	                  "  loginId: " + loginId + "\n" +
	                  "  email: " + email + "\n" +
	                  "  password: " + password + "\n" +
	                  "  gameId: " + gameId + "\n" +
	                  "  protocolVersion: " + protocolVersion + "\n" +
	                  "  clientSdkVersion: " + clientSdkVersion + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }	
	
	}

	//============== RegisterEmailPlayerResponse ==============
	public class RegisterEmailPlayerResponse : AbstractGluonResponseMessage
	{
	    public RegisterEmailPlayerResponse()
	    {
	    }

	    /// <summary>
	    /// Identifier string returned on registration, printed first; null until assigned.
	    /// </summary>
	    public String zenmetorId { get; set; }

	    public String session { get; set; }

	    public PlayerInfo playerInfo { get; set; }

	    public String loginId { get; set; }

	    /// <summary>
	    /// Unassigned, this prints as DateTime.MinValue, as in CreatePlayerResponse.
	    /// </summary>
	    public DateTime expireTime { get; set; }

	    public override string ToString()
	    {
	        string message = "RegisterEmailPlayerResponse: \n" +
	                  "  zenmetorId: " + zenmetorId + "\n" +
	                  "  session: " + session + "\n" +
	                  "  playerInfo: \n" + playerInfo + "\n" +
	                  "  loginId: " + loginId + "\n" +
	                  "  expireTime: " + expireTime + "\n" +
	                  "  " + StatusToString();
	        return message;
	    }

	}

	//============== RegisterFacebookPlayerRequest ==============
	public class RegisterFacebookPlayerRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// Unlike the email registration request, no argument is transformed: the token, client id
	    /// and secret are stored exactly as passed. Version fields are fixed as in the other
	    /// registration requests.
	    /// </summary>
	    public RegisterFacebookPlayerRequest(String loginId, String accessToken, 
	        String clientId, String clientSecret, String gameId)
	    {
	        this.loginId = loginId;
	        this.accessToken = accessToken;
	        this.clientId = clientId;
	        this.clientSecret = clientSecret;
	        this.gameId = gameId;
	        this.protocolVersion = 1;
	        this.clientSdkVersion = "2.1.7";
	        this.passthrough = null;
	    }

	    /// <summary>
	    /// Identical assignments plus the caller's passthrough.
	    /// </summary>
	    public RegisterFacebookPlayerRequest(String loginId, String accessToken, 
	        String clientId, String clientSecret, String gameId, String passthrough)
	    {
	        this.loginId = loginId;
	        this.accessToken = accessToken;
	        this.clientId = clientId;
	        this.clientSecret = clientSecret;
	        this.gameId = gameId;
	        this.protocolVersion = 1;
	        this.clientSdkVersion = "2.1.7";
	        this.passthrough = passthrough;
	    }

	    public String loginId { get; set; }
	
	    public String accessToken { get; set; }
	
	    public String clientId { get; set; }

	    public String clientSecret { get; set; }
	
	    public String gameId { get; set; }
	
	    public Int32 protocolVersion { get; set; }
	
	    public String clientSdkVersion { get; set; }

	    public override string ToString()
	    {
	        // Prints every stored field, each on its own two-space-indented line, in declaration
	        // order.
	        string message = "RegisterFacebookPlayerRequest: \n" +
	                  "  loginId: " + loginId + "\n" +
	                  "  accessToken: " + accessToken + "\n" +
	                  "  clientId: " + clientId + "\n" +
	                  "  clientSecret: " + clientSecret + "\n" +
	                  "  gameId: " + gameId + "\n" +
	                  "  protocolVersion: " + protocolVersion + "\n" +
	                  "  clientSdkVersion: " + clientSdkVersion + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	}

	//============== RegisterFacebookPlayerResponse ==============
	public class RegisterFacebookPlayerResponse : AbstractGluonResponseMessage
	{
	    public RegisterFacebookPlayerResponse()
	    {
	    }
	
	    /// <summary>
	    /// Same field set and print order as RegisterEmailPlayerResponse.
	    /// </summary>
	    public String zenmetorId { get; set; }
	
	    public String session { get; set; }
	
	    public PlayerInfo playerInfo { get; set; }
	
	    public String loginId { get; set; }
	
	    public DateTime expireTime { get; set; }
	
	    public override string ToString()
	    {
	        string message = "RegisterFacebookPlayerResponse: \n" +
	                  "  zenmetorId: " + zenmetorId + "\n" +
	                  "  session: " + session + "\n" +
	                  "  playerInfo: \n" + playerInfo + "\n" +
	                  "  loginId: " + loginId + "\n" +
	                  "  expireTime: " + expireTime + "\n" +
	                  "  " + StatusToString();
	        return message;
	    }

	}

	//============== RegisterPushNotificationTokenRequest ==============
	public class RegisterPushNotificationTokenRequest : AbstractGluonMessage
	{
	    /// <summary>
	    /// tags is stored by reference and may be null; ToString prints a null list as an empty
	    /// value.
	    /// </summary>
	    public RegisterPushNotificationTokenRequest(String deviceUDID, String pushNotificationDeviceToken, List<String> tags)
	    {
	        this.deviceUDID = deviceUDID;
	        this.pushNotificationDeviceToken = pushNotificationDeviceToken;
	        this.tags = tags;
	        this.passthrough = null;
	    }

	    public RegisterPushNotificationTokenRequest(String deviceUDID, String pushNotificationDeviceToken, 
	        List<String> tags, String passthrough)
	    {
	        this.deviceUDID = deviceUDID;
	        this.pushNotificationDeviceToken = pushNotificationDeviceToken;
	        this.tags = tags;
	        this.passthrough = passthrough;
	    }

	    public String deviceUDID { get; set; }

	    public String pushNotificationDeviceToken { get; set; }

	    public List<String> tags { get; set; }

	    public override string ToString()
	    {
	        // Each tag is followed by two spaces, so ["a", "b"] becomes "a  b  ".
	        string varTags = string.Empty;
	        if (tags != null)
	        {
	            foreach(string varStr in tags)
	            {
	                varTags = varTags + varStr + "  ";
	            }

	        }

	        string message = "RegisterPushNotificationTokenRequest: \n" +
	                  "  deviceUDID: " + deviceUDID + "\n" +
	                  "  pushNotificationDeviceToken: " + pushNotificationDeviceToken + "\n" +
	                  "  tags: " + varTags + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }

	}

	//============== RegisterPushNotificationTokenResponse ==============
	public class RegisterPushNotificationTokenResponse : AbstractGluonResponseMessage
	{
	    /// <summary>
	    /// Adds no fields; only the header and the inherited status are printed.
	    /// </summary>
	    public RegisterPushNotificationTokenResponse()
	    {
	    }
	
	    public override string ToString()
	    {
	        string message = "RegisterPushNotificationTokenResponse: \n" +
	                  "  " + StatusToString();
	        return message;
	    }

	}

	//============== SearchForPlayersRequest ==============
	public class SearchForPlayersRequest : AbstractGluonMessage
	{

	    /// <summary>
	    /// maxPlayersToReturn is stored without any range check, so zero or negative values pass
	    /// through unchanged. identifiers is kept by reference.
	    /// </summary>
	    public SearchForPlayersRequest(PlayerCredentialType playerCredentialType, List<String> identifiers, 
	        Int32 maxPlayersToReturn)
	    {
	        this.playerCredentialType = playerCredentialType;
	        this.identifiers = identifiers;
	        this.maxPlayersToReturn = maxPlayersToReturn;
	        this.passthrough = null;
	    }

	    public SearchForPlayersRequest(PlayerCredentialType playerCredentialType, List<String> identifiers, 
	        Int32 maxPlayersToReturn, String passthrough)
	    {
	        this.playerCredentialType = playerCredentialType;
	        this.identifiers = identifiers;
	        this.maxPlayersToReturn = maxPlayersToReturn;
	        this.passthrough = passthrough;
	    }

	    public PlayerCredentialType playerCredentialType { get; set; }

	    public List<String> identifiers { get; set; }

	    public Int32 maxPlayersToReturn { get; set; }

	    public override string ToString()
	    {
	        // Joins the identifiers with two trailing spaces each, leaving the string empty for a
	        // null list.
	        string varIdentifiers = string.Empty;
	        if (identifiers != null)
	        {
	            foreach(string varStr in identifiers)
	            {
	                varIdentifiers = varIdentifiers + varStr + "  ";
	            }

	        }

	        string message = "SearchForPlayersRequest: \n" +
	                  "  playerCredentialType: " + playerCredentialType + "\n" +
	                  "  identifiers: " + varIdentifiers + "\n" +
	                  "  maxPlayersToReturn: " + maxPlayersToReturn + "\n" +
	                  "  passthrough: " + passthrough;
	        return message;
	    }
	}

	//============== SearchForPlayersResponse ==============
	public class SearchForPlayersResponse : AbstractGluonResponseMessage
	{
	    public SearchForPlayersResponse()
	    {
	    }

	    /// <summary>
	    /// Elements are DetailedPlayerInfo, so each printed player also lists its external
	    /// credentials.
	    /// </summary>
	    public List<DetailedPlayerInfo> players { get; set; }

	    public override string ToString()
	    {
	        // Each player's text is followed by "\n", and one extra "\n" before the status leaves
	        // a blank line after the last player.
	        string varPlayers = string.Empty;
	        if (players != null)
	        {
	            foreach(DetailedPlayerInfo varThing in players)
	            {
	                varPlayers = varPlayers + varThing + "\n";
	            }
	        }

	        string message = "SearchForPlayersResponse: \n" +
	                  "  players:\n" + varPlayers + "\n" +
	                  "  " + StatusToString();
	        return message;
	    }

	}
}
