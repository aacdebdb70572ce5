/*
 * Pairs an integer consumer_id with a consumer_mac string, both freely settable.
 */
namespace IxdeVex
{
    public class Meta
    {
        public int consumer_id { get; set; }
        public string consumer_mac { get; set; }
    }
}
