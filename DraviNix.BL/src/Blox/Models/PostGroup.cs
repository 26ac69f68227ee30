/*
 * Post group entry with an int id, a string value, an order and a customer flag. The remaining
 * members, parent included, are typed object, so they accept any value the data holds.
 */
namespace DraviNix.BL.Blox.Models
{
    public class PostGroup 
    {
        public int id { get; set; }
        public object name { get; set; }
        public object articleListPostGroupId { get; set; }
        public object refNumber { get; set; }
        public object code { get; set; }
        public object description { get; set; }
        public object imageUrl { get; set; }
        public string value { get; set; }
        public int order { get; set; }
        public bool isCustomerPostGroup { get; set; }
        public object parent { get; set; }
    }

}
