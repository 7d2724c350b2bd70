/*
 * Opens a WCF client channel over unsecured net.tcp, first to the primary address and, on any
 * exception, to the backup; if the backup also fails, the exception leaves the constructor.
 * AbrirCanal opens the channel at once, so an unreachable server fails here and not on the first
 * service call.
 */
#region Namespaces
using System;
using System.ServiceModel;
#endregion

namespace KactusDiscovery
{
    /// <summary>
    /// Abre un canal WCF del contrato T hacia el servidor de aplicaciones, o hacia el de respaldo cuando el primero no responde.
    /// </summary>
    /// <typeparam name="T">Contrato del servicio, su nombre sin la I inicial es el nombre del servicio.</typeparam>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Canal abierto hacia el servidor de aplicaciones.
        /// </summary>
        public T Channel { get; private set; }

        /// <summary>
        /// Abre el canal hacia valueA y, si no responde, hacia valueB.
        /// </summary>
        /// <param name="valueA">Ip del servidor de aplicaciones (con :puerto opcional).</param>
        /// <param name="valueB">Ip del servidor de aplicaciones de respaldo (con :puerto opcional).</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            try
            {
                Channel = AbrirCanal(valueA);
            }
            catch (Exception)
            {
                Channel = AbrirCanal(valueB);
            }
        }

        #region AbrirCanal
        private static T AbrirCanal(string value)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + value + "/" + typeof(T).Name.Substring(1));
            T canal = factory.CreateChannel();
            try
            {
                ((IClientChannel)canal).Open();
            }
            catch (Exception)
            {
                // Aborting releases the factory before the error goes on, since the failed channel
                // is never returned to anyone who could close it.
                factory.Abort();
                throw;
            }
            return canal;
        }
        #endregion
    }
}
