/*
 * Holds the last Card.IO CreditCard in one lazily created singleton, so the code that receives a
 * scan and CardService_Android read and write the same instance.
 */
using Card.IO;

namespace DALVEREX.Droid.NativeServices
{
    public class InfoShareHelper
    {
        private static InfoShareHelper instance = null;	 	      
        private static readonly object padlock = new object();	
        public CreditCard CardInfo { get; set; }

        public InfoShareHelper()
        {

        }

        public static InfoShareHelper Instance
        {

            get
            {
                // The lock lets concurrent first callers create only one instance.
                lock (padlock)
                {
                    if (instance == null)
                        instance = new InfoShareHelper();
                        
                    return instance;
                }
            }
        }
    }
}
