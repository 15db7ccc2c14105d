/*
 * Declares a view-model class with only an empty parameterless constructor.
 */
using System.Net.Http;
using CloudMaster.Models;
using Newtonsoft.Json;
using CloudMaster;
using CloudMaster.Interfaces;

namespace CloudMaster.ViewModel
{
    public class Loader
    {
        public Loader()
        {
 
        }
    }
}
