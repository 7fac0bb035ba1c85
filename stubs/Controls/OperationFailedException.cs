// Stand-in for the common utility library's exception that carries an operator message number
// and up to five strings for the operation-error dialog.
using System;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.Utility
{
    /// <summary>
    /// Keeps a message number and five strings: absent ones are null, and extras past the fifth
    /// only reach the message text.
    /// </summary>
    public class OperationFailedException : Exception
    {
        public OperationFailedException(int messageNo, params string[] additionalStrings)
            : base("Operation failed: message " + messageNo + " " + string.Join(" ", additionalStrings))
        {
            MessageNo = messageNo;
            Array.Resize(ref additionalStrings, 5);
            AdditionalString1 = additionalStrings[0];
            AdditionalString2 = additionalStrings[1];
            AdditionalString3 = additionalStrings[2];
            AdditionalString4 = additionalStrings[3];
            AdditionalString5 = additionalStrings[4];
        }

        public int MessageNo { get; private set; }
        public string AdditionalString1 { get; private set; }
        public string AdditionalString2 { get; private set; }
        public string AdditionalString3 { get; private set; }
        public string AdditionalString4 { get; private set; }
        public string AdditionalString5 { get; private set; }
    }
}
