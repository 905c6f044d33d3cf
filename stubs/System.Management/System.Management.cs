// A stand-in for Windows Management Instrumentation (WMI), which this machine lacks: only the
// members that SerialPortInfo calls. The instances come from the text file that the environment
// variable WMI_DATA names; with no variable or no file there are none. A line "[ClassName]"
// starts an instance of that class, and the "Property=Value" lines below it are its properties;
// an empty value is null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        private string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            ManagementObjectCollection instances = new ManagementObjectCollection();
            string file = Environment.GetEnvironmentVariable("WMI_DATA");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return instances;
            }

            ManagementObject instance = null;
            foreach (string line in File.ReadAllLines(file))
            {
                string text = line.Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    instance = null;
                    if (text.Substring(1, text.Length - 2) == className)
                    {
                        instance = new ManagementObject();
                        instances.Add(instance);
                    }
                }
                else if (instance != null && text.Contains("="))
                {
                    int n = text.IndexOf('=');
                    string value = text.Substring(n + 1);
                    instance.Properties[text.Substring(0, n)] = (value == "" ? null : value);
                }
            }
            return instances;
        }

        public void Dispose()
        {
            // The class holds nothing but its name.
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private List<ManagementObject> instances = new List<ManagementObject>();

        internal void Add(ManagementObject instance)
        {
            instances.Add(instance);
        }

        public IEnumerator GetEnumerator()
        {
            return instances.GetEnumerator();
        }

        public void Dispose()
        {
            instances.Clear();
        }
    }

    public class ManagementObject : IDisposable
    {
        internal Dictionary<string, string> Properties = new Dictionary<string, string>();

        public object GetPropertyValue(string propertyName)
        {
            if (!Properties.ContainsKey(propertyName))
            {
                throw new ManagementException("Not found");
            }
            return Properties[propertyName];
        }

        public void Dispose()
        {
            Properties.Clear();
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
