// Stand-in: MonoGame has no Xbox LIVE sign-in services. This empty namespace only lets Game1.cs's using line compile.
namespace Microsoft.Xna.Framework.GamerServices
{
}
