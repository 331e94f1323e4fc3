// [ApiVersion] and the ApiVersion action parameter of the controllers come from Asp.Versioning.
global using Asp.Versioning;
