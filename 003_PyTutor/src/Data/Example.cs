/*
 * Builds Example and ExampleGroup objects from Windows.Data.Json objects using the Telvelor TryGet
 * helpers. ExampleGroup reads its id and header, then passes each element of its Examples array to
 * Example.TryLoadJson. Both loaders return null instead of throwing when anything inside their try
 * block throws.
 */
using Telvelor.Extensions;
using System;
using System.Collections.Generic;
using Windows.Data.Json;

namespace PyTutor.Data
{
    public class Example
    {
        public string UniqueId { get; set; }
        public string Title { get; set; }

        public static Example TryLoadJson(JsonObject jObject)
        {
            try
            {
                return new Example
                {
                    UniqueId = jObject.TryGetValue("UniqueId").TryGetString(),
                    Title = jObject.TryGetValue("Title").TryGetString()
                };
            }
            catch (Exception)
            {
            }

            return null;
        }


    }

    public class ExampleGroup
    {
        public int UniqueId { get; set; }
        public string Header { get; set; }
        public List<Example> Examples { get; set; }

        public static ExampleGroup TryLoadJson(JsonObject jObject)
        {
            try
            {
                var self = new ExampleGroup
                {
                    UniqueId = jObject.TryGetValue("UniqueId").TryGetInteger(),
                    Header = jObject.TryGetValue("Header").TryGetString(),
                    Examples = new List<Example>()
                };
                // The lambda adds whatever Example.TryLoadJson returns, so an element that fails
                // to load is stored as null and the list can hold null entries.
                jObject.TryGetValue("Examples")
                         .TryGetArray()
                         .TryForEach(e => self.Examples.Add(Example.TryLoadJson(e.TryGetObject())));
                return self;
            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
