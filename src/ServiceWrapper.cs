using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel of contract T to net.tcp://host:port/T. NetTcp gives the session the
    /// contract requires; there is no transport security.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; }

        public ServiceWrapper(string host, string port)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name));
            KnownTypesSerializerBehavior.Apply(factory.Endpoint);
            Channel = factory.CreateChannel();
        }
    }

    /// <summary>
    /// Hands each operation's KnownTypes (its ServiceKnownType attributes) to the serializer, which
    /// Mono's formatter does not do, so that an object[] can travel in an object slot.
    /// </summary>
    public class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
    {
        private readonly IList<Type> operationKnownTypes;

        public KnownTypesSerializerBehavior(OperationDescription operation) : base(operation)
        {
            operationKnownTypes = operation.KnownTypes;
        }

        /// <summary>
        /// Replaces the serializer behaviour of every operation of the endpoint with this one.
        /// </summary>
        public static void Apply(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation));
            }
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, WithOperationKnownTypes(knownTypes));
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, WithOperationKnownTypes(knownTypes));
        }

        private IList<Type> WithOperationKnownTypes(IList<Type> knownTypes)
        {
            return (knownTypes ?? new Type[0]).Union(operationKnownTypes).ToList();
        }
    }
}
