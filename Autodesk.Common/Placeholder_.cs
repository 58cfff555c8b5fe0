namespace Autodesk.Common; public class Placeholder_ {}
