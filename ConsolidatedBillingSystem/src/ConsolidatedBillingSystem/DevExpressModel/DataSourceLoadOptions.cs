using System.Web.Http.Controllers;
using System.Web.Http.ModelBinding;
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Data.Helpers;

namespace ConsolidatedBillingSystem.DevExpressModel
{
    /// <summary>
    /// The load options a DevExtreme grid sends (skip, take, sort, filter, ...), bound from the
    /// request's query string when a Web API action takes them as a parameter.
    /// </summary>
    [ModelBinder(typeof(DataSourceLoadOptionsBinder))]
    public class DataSourceLoadOptions : DataSourceLoadOptionsBase
    {
    }

    /// <summary>
    /// Fills DataSourceLoadOptions from the request values; options the request leaves out keep
    /// their defaults.
    /// </summary>
    public class DataSourceLoadOptionsBinder : IModelBinder
    {
        public bool BindModel(HttpActionContext actionContext, ModelBindingContext bindingContext)
        {
            var loadOptions = new DataSourceLoadOptions();
            DataSourceLoadOptionsParser.Parse(loadOptions, key => bindingContext.ValueProvider.GetValue(key)?.AttemptedValue);
            bindingContext.Model = loadOptions;
            return true;
        }
    }
}
