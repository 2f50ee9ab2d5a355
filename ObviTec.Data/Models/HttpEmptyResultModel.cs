/*
 * Memberless class; JSON deserialized into it keeps none of the response fields.
 */
namespace ObviTec.Data.Models
{
    public class HttpEmptyResultModel
    {
    }
}
