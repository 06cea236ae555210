// Stand-in for the Aliyun OSS SDK, which no package registry serves: ArticleController imports the
// namespace and calls nothing from it. Files are stored under wwwroot/res instead.
namespace Aliyun.OSS { }
