using zenmetor.json;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Base class for Gluon messages.
    /// 
    /// The optional passthrough string is used to tag messages.
    /// </summary>
    public abstract class AbstractGluonMessage
    {
        protected AbstractGluonMessage()
        {
        }

        /// <summary>
        /// Optional tag; the single-purpose constructors of the request types set it to null, and
        /// the ToString of most requests prints it even when null, which shows as an empty value.
        /// </summary>
        public string passthrough { get; set; }
    }

    /// <summary>
    /// Base class for all Responses in Gluon.
    /// </summary>
    public abstract class AbstractGluonResponseMessage : AbstractGluonMessage
    {
        protected AbstractGluonResponseMessage() : base()
        {
            
        }

        public GluonResponseStatus status { get; set; }
        public ErrorType errorType { get; set; }
        public string description { get; set; }
        public ErrorAction action { get; set; }



        /// <summary>
        /// Builds the shared status block for response ToString output; error fields are printed
        /// only on failure, so a success response hides any errorType, description or action it
        /// carries.
        /// </summary>
        public string StatusToString()
        {
            string retval = "Status: ";
            if(status == GluonResponseStatus.SUCCESS)
            {
                retval += "Success";
            }
            else
            {
                // Each field goes on its own indented line; null description prints as empty text
                // because string concatenation treats null as empty.
                retval += "Failure" +
                    "\n    errorType: " + errorType +
                    "\n    description: " + description +
                    "\n    action: " + action;
            }

            return retval;
        }
    }


    /// <summary>
    /// Base class for all CustomGameServer (CGS) payloads
    /// </summary>
    public abstract class AbstractCGSPayload : IJsonSerializable
    {
        protected AbstractCGSPayload() : base()
        {
        }
    }
}
