/*
 * Swagger operation filter that replaces the request body of each operation it is applied to. The
 * new body is a multipart/form-data form with a single required "file" field, so Swagger UI shows
 * a file picker.
 */
using System.Collections.Generic;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace BomReceiveService.Swagger.OperationFilters
{
    /// <summary>
    /// Swagger にファイル添付 (multipart/form-data の "file") を表示する
    /// </summary>
    public class FileUploadOperation : IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            var schema = new OpenApiSchema
            {
                Type = JsonSchemaType.Object,
                Properties = new Dictionary<string, IOpenApiSchema>
                {
                    ["file"] = new OpenApiSchema { Type = JsonSchemaType.String, Format = "binary" },
                },
                Required = new HashSet<string> { "file" },
            };
            // Overwrites any request body Swagger had already generated for the operation.
            operation.RequestBody = new OpenApiRequestBody
            {
                Content = new Dictionary<string, OpenApiMediaType>
                {
                    ["multipart/form-data"] = new OpenApiMediaType { Schema = schema },
                },
            };
        }
    }
}
