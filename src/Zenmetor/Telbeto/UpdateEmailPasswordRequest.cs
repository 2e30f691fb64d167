namespace zenmetor.Telbeto 
{   
    /**
    @class UpdateEmailPasswordRequest
    @brief Allows player to update the registered email and/or password (and optionally resend the Verify Email message)
    @param email Original email address registered as the Guest account
    @param oldPassword Original password used for the email address
    @param newPassword New password (pass null to leave unchanged)
    @param gameId The game id for this game
    @param passthrough Developer-specified object that is passed back unchanged in the response from Blackstone.
    */
    public class UpdateEmailPasswordRequest : AbstractGluonMessage
    {

        public UpdateEmailPasswordRequest(string email, string oldPassword, string newPassword, string gameId)
        {
            this.email = email;
            this.oldPassword = Common.EncodeMD5(oldPassword);
            this.newPassword = Common.EncodeMD5(newPassword);

            this.gameId = gameId;
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.1.7";
            this.passthrough = null;

        }

        public UpdateEmailPasswordRequest(string email, string oldPassword, string newPassword, string gameId, string passthrough)
        {
            this.email = email;
            this.oldPassword = Common.EncodeMD5(oldPassword);
            this.newPassword = Common.EncodeMD5(newPassword);
            this.gameId = gameId;

            this.protocolVersion = 1;
            this.clientSdkVersion = "2.1.7";
            this.passthrough = passthrough;
        }

        public string email { get; set; }
        public string oldPassword { get; set; }
        public string newPassword { get; set; }
        public string gameId { get; set; }
        public int protocolVersion { get; set; }
        public string clientSdkVersion { get; set; }
        
        public override string ToString()
        {
            string s = "UpdateEmailPasswordRequest: \n" +
                "  email: " + email + "\n" +
                "  oldPassword: " + oldPassword + "\n" +
                "  newPassword: " + newPassword + "\n" +
                "  gameId: " + gameId + "\n" +
                "  protocolVersion: " + protocolVersion + "\n" +
                "  clientSdkVersion: " + clientSdkVersion + "\n" +
                "  passthrough: " + passthrough;
            return s;
        }
    }

    /**
    @class UpdateEmailPasswordResponse
    @brief Response of the UpdateEmailPassword Request
    */
    public class UpdateEmailPasswordResponse : AbstractGluonResponseMessage
    {
        public UpdateEmailPasswordResponse() { }

        public override string ToString()
        {
            string s = "UpdateEmailPasswordResponse: \n" +
                "  " + StatusToString();
            return s;
        }
    }
}
