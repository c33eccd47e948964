<?xml version="1.0" encoding="utf-8"?>
<!-- Renders the package validation report as an HTML table, one row a test case. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/Report">
    <html>
      <head><title><xsl:value-of select="Heading" /></title></head>
      <body>
        <h1><xsl:value-of select="Heading" /></h1>
        <p><xsl:value-of select="RunTime" /></p>
        <table border="1">
          <tr><th>Reference</th><th>Description</th><th>Rating</th><th>Message</th><th>Result</th></tr>
          <xsl:apply-templates select="Results/TestDataItem" />
        </table>
      </body>
    </html>
  </xsl:template>
  <xsl:template match="TestDataItem[XPath = 'HEADING']">
    <tr><th colspan="5"><xsl:value-of select="Reference" /></th></tr>
  </xsl:template>
  <xsl:template match="TestDataItem">
    <tr>
      <td><xsl:value-of select="Reference" /></td>
      <td><xsl:value-of select="Description" /></td>
      <td><xsl:value-of select="Rating" /></td>
      <td><xsl:value-of select="Message" /><xsl:if test="Info"><br /><xsl:value-of select="Info" /></xsl:if></td>
      <td><img src="{Result/image/IMG/@src}" alt="" /> <xsl:value-of select="Result/text" /></td>
    </tr>
  </xsl:template>
</xsl:stylesheet>
