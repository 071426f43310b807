// The part's files use types from these namespaces of the part itself (and MiniJSON's Json in the
// Pusher events) without importing them; one import each for the whole assembly joins them.
global using MiniJSON;
global using PusherClient;
global using TorneVik.Client.Services;
global using TorneVik.Common.Network;
global using TorneVik.Common.Serialization;
global using TorneVik.Common.Timing;
