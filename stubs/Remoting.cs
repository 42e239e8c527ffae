// Stand-in of Mono's System.Runtime.Remoting namespace, which .NET 10 lacks (SwipeArc imports it).
namespace System.Runtime.Remoting { }
