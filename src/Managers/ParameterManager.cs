/*
 * Turns appSettings entries into combo box items, an 11-by-6 cancellation matrix or single
 * numbers. Each number is parsed with the invariant culture, so the file must use a dot as the
 * decimal separator. The loaders throw on a missing key, because AppSettings then yields null, and
 * on text that does not parse. ParametersFromWebService copies key/value pairs from a REST
 * response onto keys already in the configuration file. It then saves and refreshes the section so
 * later reads see the new values. It catches everything, logs through LogManager and reports the
 * outcome as a bool.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Windows.Controls;

namespace GARVAVIK.Cotizador.Win.Managers
{
    /// <summary>
    /// Tiene los metodos que facilitan el manejo de los parametros almacenados en el App.config
    /// </summary>
    public class ParameterManager
    {
        /// <summary>
        /// Pairs &lt;name&gt;_Keys with &lt;name&gt;_Values by position: Keys "Low|High" and Values
        /// "0.5|1.25" give two items with Tags 0.5 and 1.25. Extra values are ignored, and fewer
        /// values than keys throws IndexOutOfRangeException.
        /// </summary>
        public List<ComboBoxItem> LoadItemsKeyValue(string parameterName)
        {
            string[] keys = ConfigurationManager.AppSettings[parameterName + "_Keys"].Split(new char[] { '|' });
            string[] values = ConfigurationManager.AppSettings[parameterName + "_Values"].Split(new char[] { '|' });
            List<ComboBoxItem> output = new List<ComboBoxItem>();
            for (int i = 0; i < keys.Length; i++)
            {
                output.Add(new ComboBoxItem()
                {
                    Tag = double.Parse(values[i], CultureInfo.InvariantCulture),
                    Content = keys[i]
                });
            }
            return output;
        }

        /// <summary>
        /// Loads the items value.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns></returns>
        public List<ComboBoxItem> LoadItemsValue(string parameterName)
        {
            // Each entry becomes both the shown text and an int Tag: "5|10|15" gives three items
            // tagged 5, 10 and 15, while "2.5" makes int.Parse throw.
            string[] values = ConfigurationManager.AppSettings[parameterName + "_Values"].Split(new char[] { '|' });
            List<ComboBoxItem> output = new List<ComboBoxItem>();
            for (int i = 0; i < values.Length; i++)
            {
                output.Add(new ComboBoxItem()
                {
                    Tag = int.Parse(values[i], CultureInfo.InvariantCulture),
                    Content = values[i]
                });
            }
            return output;
        }

        /// <summary>
        /// Reads keys CancelationMatrix1 to CancelationMatrix11 into rows 0 to 10. A row with fewer
        /// than six values leaves its remaining cells at 0, and one with more than six throws
        /// IndexOutOfRangeException.
        /// </summary>
        public double[,] LoadCancelationMatrix()
        {
            int filas = 11;
            double[,] output = new double[filas, 6];
            for (int fila = 1; fila <= filas; fila++)
            {
                string[] cadenas = ConfigurationManager.AppSettings["CancelationMatrix" + fila].Split(new char[] { '|' });
                for (int columna = 0; columna < cadenas.Length; columna++)
                {
                    output[fila - 1, columna] = double.Parse(cadenas[columna], CultureInfo.InvariantCulture);
                }
            }
            return output;
        }

        /// <summary>
        /// For example, the text "0.035" returns 0.035 on any machine culture; a missing key passes
        /// null to double.Parse, which throws.
        /// </summary>
        public double LoadValue(string parameterName)
        {
            string value = ConfigurationManager.AppSettings[parameterName];
            return double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Se invoca a web service que contiene los parametros actualizados.
        /// Los actualiza en app.config
        /// </summary>
        public bool ParametersFromWebService()
        {
            try
            {
                // Replace removes every occurrence of this text from an incoming key, so
                // "Simulador_X" is matched against the local key "X".
                string notation = "Simulador_";
                string webServiceUrl = ConfigurationManager.AppSettings["WebServiceURL"];
                string webServiceRsc = ConfigurationManager.AppSettings["WebServiceResource"];

                RestClient restClient = new RestClient(webServiceUrl);
                // The request is a POST to the configured resource under the base URL; no body or
                // parameters are added.
                RestRequest restRequest = new RestRequest(
                    webServiceRsc,
                    Method.POST);
                    
                LogManager.Log("Invocando web service: " + webServiceUrl + "/" + webServiceRsc);
                // Execute deserializes the body into RootObject, so the body needs a list named
                // SDT of objects with key and value fields.
                IRestResponse<RootObject> response = restClient.Execute<RootObject>(restRequest);

                // Completed only means a response arrived, so an HTTP error status also enters
                // this branch. If Data or its list is null, the loop throws and the catch returns
                // false.
                if (response.ResponseStatus == ResponseStatus.Completed)
                {
                    LogManager.Log("Response Status: " + response.ResponseStatus);
                    LogManager.Log("Response Content: " + response.Content);

                    // Opens the executable's own configuration file for editing; a failure to open
                    // or later save it ends in the catch and returns false.
                    Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    LogManager.Log("Configuracion cargada correctamente.");

                    string replaceKey;
                    foreach (SDT parameter in response.Data.SDT)
                    {
                        LogManager.Log("Descargada clave/valor: " + parameter.key + "/" + parameter.value);

                        replaceKey = parameter.key.Replace(notation, string.Empty);
                        // Keys not already present are only logged and never added, so the service
                        // can change existing settings but not create new ones.
                        if (config.AppSettings.Settings[replaceKey] != null)
                        {   
                            LogManager.Log("Clave encontrada: " + replaceKey);
                            if (config.AppSettings.Settings[replaceKey].Value != parameter.value)
                            {
                                config.AppSettings.Settings[replaceKey].Value = parameter.value;

                                LogManager.Log("Valor actualizado.");                                
                            }
                            else
                            {
                                LogManager.Log("No es necesario actualizar.");
                            }
                        }
                        else
                        {
                            LogManager.Log("Clave no encontrada.");
                        }
                    }
                    // Save runs after the loop, so an exception inside the loop leaves the file
                    // unchanged. The file is saved even when no value differed.
                    config.Save();

                    LogManager.Log("Configuracion actualizada.");

                    // Without this refresh, ConfigurationManager.AppSettings would keep returning
                    // the cached values read before the save.
                    ConfigurationManager.RefreshSection("appSettings");

                    LogManager.Log("Proceso de actualizacion finalizado correctamente.");

                    return true;
                }
                else
                {
                    // Only logging happens on this path; the configuration file is not opened or
                    // changed.
                    LogManager.Log("Response Status: " + response.ResponseStatus);
                    LogManager.Log("Status Code: " + response.StatusCode);
                    LogManager.Log("Status Description: " + response.StatusDescription);
                    LogManager.Log("Response Content: " + response.Content);
                    if (!string.IsNullOrEmpty(response.ErrorMessage)) LogManager.Log("Error Message: " + response.ErrorMessage);
                    if (response.ErrorException != null) LogManager.Log("Error Exception: " + response.ErrorException);

                    return false;
                }
            }
            catch (Exception ex)
            {
                LogManager.Log("Error en el proceso de actualizacion:");
                LogManager.Log(ex.Message);
                LogManager.Log(ex.ToString());

                return false;
            }
        }
    }

    /// <summary>
    /// Shape of one pair in the response; the lower-case property names match the field names the
    /// deserializer reads.
    /// </summary>
    public class SDT
    {
        public string key { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// Root of the response body; its single list holds the pairs applied to appSettings.
    /// </summary>
    public class RootObject
    {
        public List<SDT> SDT { get; set; }
    }
}
