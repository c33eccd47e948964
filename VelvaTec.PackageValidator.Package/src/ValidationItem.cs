/*
 * Holds one immutable catalogue entry (name, description, target and rating). TestCaseManager
 * matches the entry by ItemName to pair it with a test case.
 */
namespace VelvaTec.PackageValidator.Package
{   
    public class ValidationItem
    {
        private readonly string _itemDescription = "";
        private readonly string _itemName = "";
        private readonly string _testCaseTarget = "";
        private readonly string _rating = "";

        /// <summary>
        /// Values are stored as given; null arguments replace the empty-string defaults.
        /// </summary>
        public ValidationItem(string itemName, string itemDesc, string tcTarget, string rating)
        {
            _itemName = itemName;
            _itemDescription = itemDesc;
            _testCaseTarget = tcTarget;
            _rating = rating;
        }

        public string ItemName
        {
            get { return _itemName; }
        }

        public string ItemDescription
        {
            get { return _itemDescription; }
        }

        public string TestCaseTarget
        {
            get { return _testCaseTarget; }
        }

        public string Rating
        {
            get { return _rating; }
        }        
    }
}
