using System.Collections.Generic;
using VelreTo.Source.Models.Rewards;

// The rewards home's answers, in the namespace its page (MyRewards) names.
namespace DALVEREX.ViewModels
{
    public class MainResponse<T>
    {
        public bool IsSuccess { get; set; }
        public T Data { get; set; }
        public DALVEREXRequest CurrentRequest { get; set; }
    }

    public class DALVEREXRequest
    {
        public string Action { get; set; }
        public string Body { get; set; }
        public string Method { get; set; }
        public string TargetSite { get; set; }
    }

    public class RewardsHomeCategory
    {
        public List<GenericItemRewards> Item { get; set; }
    }
}
