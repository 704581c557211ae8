namespace Belikov.GenuineChannels { }
namespace Belikov.GenuineChannels.Parameters { }
namespace Belikov.GenuineChannels.GenuineTcp { }
namespace Belikov.GenuineChannels.DotNetRemotingLayer { }
