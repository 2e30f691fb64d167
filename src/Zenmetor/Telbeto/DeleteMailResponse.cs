/*
 * Reports the id from a mail deletion together with the status from the base class; the empty
 * constructor leaves the id null.
 */
namespace zenmetor.Telbeto
{
    public class DeleteMailResponse : AbstractGluonResponseMessage
    {
        public DeleteMailResponse()
        {
        }

        public string id { get; set; }

        override public string ToString()
        {
            string returnString = "DeleteMailResponse: " +
                    "\n  id: " + id +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
