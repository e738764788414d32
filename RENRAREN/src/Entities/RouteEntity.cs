/*
 * Plain holder of a route's type and prefix, read by Validator.IsOutLine.
 */
namespace RENRAREN.Entities
{
    public class RouteEntity
    {
        public string RouteType { get; set; }

        public string RoutePrefix { get; set; }
    }
}
